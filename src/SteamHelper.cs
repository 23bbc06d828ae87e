using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Steamworks;
using System.Runtime.Serialization;


public class SteamHelper
{
	/// <summary>
	/// m_code tells the failures apart: 100 when Steam is not initialized, 200 when a DLC install
	/// callback threw.
	/// </summary>
	public class SteamHelperException : Exception
	{
		public SteamHelperException()
		{
		}

		public SteamHelperException(int _code,string _message)
			: base(_message)
		{
			this.m_code = _code;
		}

		public SteamHelperException(int _code,string _message, Exception _innerException)
			: base(_message, _innerException)
		{
			this.m_code = _code;
		}

		/// <summary>
		/// Serialization constructor. m_code is left at 0.
		/// </summary>
		protected SteamHelperException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public int m_code { get; set; }
	}

    private static SteamHelper m_instance;
    private Action<AuthSessionTicketStringResponse> m_callbackMethod;
    private Callback<GetAuthSessionTicketResponse_t> m_authTicketResponseCallback;
    private string m_steamAuthSessionTicketString = string.Empty;

    private SteamHelper() { }

    /// <summary>
    /// Created on first access. Every instance call works on this single object.
    /// </summary>
    public static SteamHelper Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new SteamHelper();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Class to represent an Authentication Ticket and an HResult
    /// </summary>
    public class AuthSessionTicketStringResponse
    {
        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="_eResult">SteamAPI Result. Provides feedback on whether or not the request was successfully processed</param>
        /// <param name="_ticket">Auth. Ticket.  Will be Empty if code is not k_EResultOK</param>
        public AuthSessionTicketStringResponse(EResult _eResult, string _ticket)
        {
            m_eResult = _eResult;
            m_ticket = _ticket;
        }

        /// <summary>
        /// Secondary constructor
        /// </summary>
        /// <param name="_ticket">Auth. Ticket.  Will be Empty if code is not k_EResultOK</param>
        public AuthSessionTicketStringResponse(string _ticket)
        {
            m_ticket = _ticket;
        }

        // Public Properites
        /// <summary>
        /// Returns the Ticket as a string
        /// </summary>
        public string m_ticket { get; set; }
        /// <summary>
        /// Returns the Result.  Indicates the status of the reqest
        /// </summary>
        public EResult m_eResult { get; set; }
    }

    /// <summary>
    /// Gets an auth. session string from the steamAPI
    /// </summary>
    /// <param name="_callbackMethod">Supply your callback method.  This method will be called when the AuthSessionTicket has been received</param>
    public void RequestSteamAuthSessionTicketString(Action<AuthSessionTicketStringResponse> _callbackMethod)
    {
        // Cleared before the init check, so a failed call also leaves no stale ticket.
        Instance.m_steamAuthSessionTicketString = string.Empty;
        if (!SteamManager.Initialized)
        {
            throw new SteamHelperException(100, "SteamManager is not Initialized. No Authentication request is possible");
        }

        // With a null callback no ticket is requested at all.
        if (_callbackMethod != null)
        {
            Instance.m_callbackMethod = _callbackMethod;
            // Registered before the ticket is requested so that the response is caught.
            var dispatchResponse = Instance.m_authTicketResponseCallback ?? (Instance.m_authTicketResponseCallback = Callback<GetAuthSessionTicketResponse_t>.Create(Instance.GetSteamAuthSessionTicketString_callback));


            var ticket = new byte[1024];
            uint size = 0;
            // The ticket is written into the 1024-byte buffer, and size gets the real length. The
            // copy below trims to that length.
            var _hauthTiket = SteamUser.GetAuthSessionTicket(ticket, 1024, out size);

            // resize array
            var tick = new byte[size];
            Array.Copy(ticket, tick, tick.Length);

            var sb = new StringBuilder(tick.Length * 2);
            foreach (byte b in tick)
            {
                // Two lowercase hex characters per byte, so a 234-byte ticket gives a
                // 468-character string.
                sb.AppendFormat("{0:x2}", b);
            }

            Instance.m_steamAuthSessionTicketString = sb.ToString();
            // Pumps pending Steam callbacks. The ticket response may only arrive on a later pump.
            SteamAPI.RunCallbacks();
        }
    }
    // Offshoot method to process the GetAuthSessionTicketResponse_t response.
    private void GetSteamAuthSessionTicketString_callback(GetAuthSessionTicketResponse_t _steamResponse)
    {
        // An invalid ticket handle is reported as k_EResultFail whatever Steam's own result was.
        var result = _steamResponse.m_hAuthTicket != HAuthTicket.Invalid; 
        var ticket = new AuthSessionTicketStringResponse(!result ? EResult.k_EResultFail : _steamResponse.m_eResult, Instance.m_steamAuthSessionTicketString);

        //Important to save everything first - in case one of these callback methods calls this method again
        var callbackMethod = Instance.m_callbackMethod;
        Instance.m_callbackMethod = null;
        Instance.m_steamAuthSessionTicketString = string.Empty;
        if (callbackMethod != null)
            callbackMethod(ticket);

    }

	/// <summary>
	/// Retrieves a user's uniqueid that can be used to connect to steam market place
	/// </summary>
	/// <returns>The steam64 id.</returns>
	public CSteamID GetSteam64() {
		return SteamUser.GetSteamID();
	}

    public bool HasDLC(uint pDlcAppId)
    {
        var appId = new AppId_t(pDlcAppId);
        return SteamApps.BIsDlcInstalled(appId);
    }

    public bool HasBackerDLC()
    {
        // Same app ids as DLCHelper.DLCID.BACKER and BACKER_PLUS.
        return HasDLC(807700);
    }

    public bool HasBackerPlusDLC()
    {
        return HasDLC(851990);
    }

	public class DLCHelper
	{
		public enum DLCID : uint
		{
			BACKER = 807700,
			BACKER_PLUS = 851990,
			SOUNDTRACK = 844340,
		}
		/// <summary>
		/// At most one pending install per DLC. Entries are removed when the install event arrives.
		/// </summary>
		static Dictionary<DLCID, Callback<DlcInstalled_t>> _DlcInstallRequests = new Dictionary<DLCID, Callback<DlcInstalled_t>>();
		static Dictionary<DLCID, Action<DLCID>> _DlcInstallRequestCallbacks = new Dictionary<DLCID, Action<DLCID>>();

		public static bool HasDLC (DLCID pDlcId) {
			var appId = new AppId_t ((uint)pDlcId);
			return SteamApps.BIsDlcInstalled (appId);
		}
		public static bool InstallDLC (DLCID pDlcAppId, Action<DLCID> pCallback) {
			// Returns false, without calling pCallback, if this DLC is already pending or
			// installed.
			if (_DlcInstallRequests.ContainsKey (pDlcAppId) || HasDLC (pDlcAppId)) {
				return false;
			}
			_DlcInstallRequests [pDlcAppId] = Callback<DlcInstalled_t>.Create (HandleInstall);
			_DlcInstallRequestCallbacks [pDlcAppId] = pCallback;
			SteamApps.InstallDLC ( new AppId_t ( (uint)pDlcAppId ) );
			return true;
		}

		static void HandleInstall(DlcInstalled_t pResponse) {
			// Casts any installed app id. Ids not requested here miss the dictionary and are
			// ignored.
			DLCID _currentId = (DLCID)pResponse.m_nAppID.m_AppId;
			if (!_DlcInstallRequests.ContainsKey (_currentId)) {
				return;
			}
			// Disposing unregisters the Steam callback, so a later install of the same DLC can
			// register again.
			_DlcInstallRequests [_currentId].Dispose ();
			_DlcInstallRequests [_currentId] = null;
			_DlcInstallRequests.Remove (_currentId);
			if (_DlcInstallRequestCallbacks.ContainsKey (_currentId)) {
				try {
					// An exception from the callback is rethrown with code 200. The finally block
					// removes the callback entry either way.
					_DlcInstallRequestCallbacks [_currentId] (_currentId);
					_DlcInstallRequestCallbacks.Remove (_currentId);
				} catch (Exception e) {
					throw new SteamHelperException (200, "DLC Installed, but there was a problem with the callback: " + e.Message, e);
				} finally {
					if (_DlcInstallRequestCallbacks.ContainsKey (_currentId)) {
						_DlcInstallRequestCallbacks.Remove (_currentId);
					}
				}
			}
		}
	}
}
