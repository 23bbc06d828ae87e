/*
 * Checks game ownership through the Twitch SDK before handing a ticket response to a callback.
 * RequestAuthSessionTicketString builds a version string from FTKVersion and calls the native
 * check through scr_TwitchSDKHelper; a zero result records success and invokes the callback. A
 * nonzero result throws TwitchHelperException with code 100 and does not invoke the callback.
 * After a check has passed, later requests skip the native call.
 */
using ExitGames.Client.Photon;
using System;
using UnityEngine;

public class TwitchHelper 
{
    public static string VendorCode = "VENDOR_CODE_PLACEHOLDER";
    public static string ClientdId = "CLIENT_ID_PLACEHOLDER";

    public class AuthSessionTicketStringResponse
    {
        public string m_ticket { get; set; }

        public AuthSessionTicketStringResponse(string _ticket)
        {
            m_ticket = _ticket;
        }
    }

    /// <summary>
    /// Carries an integer code in m_code along with the message; the serialization constructor
    /// leaves m_code at 0.
    /// </summary>
    public class TwitchHelperException : Exception
    {
        public int m_code { get; set; }

        public TwitchHelperException() { }
        public TwitchHelperException(int _code, string _message) : base(_message)
        {
            m_code = _code;
        }
        public TwitchHelperException(int _code, string _message, Exception _innerException) : base(_message, _innerException)
        {
            m_code = _code;
        }
        protected TwitchHelperException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Set once the check passes; later calls then invoke the callback straight away. After a failed
    /// check the next call runs it again.
    /// </summary>
    private static bool _isChecked = false;

    public static void RequestAuthSessionTicketString(Action<AuthSessionTicketStringResponse> pCallback)
    {
        if (!_isChecked)
        {
            // Joins the two version fields with a dot; e.g. 5 and 12 give "5.12".
            string desiredVersion = string.Format("{0}.{1}", FTKVersion.Instance.m_VersionNum, FTKVersion.Instance.m_SilentID);
            Debug.Log("[TwitchHelper.RequestAuthSessionTicketString] VendorCode: " + VendorCode + ", ClientId: " + ClientdId + ", Version: " + desiredVersion);
            // The callback receives the same fixed ticket text on both paths.
            AuthSessionTicketStringResponse token = new AuthSessionTicketStringResponse("ANY_VALUE");

            scr_TwitchSDKHelper helper = new scr_TwitchSDKHelper(ClientdId, VendorCode, desiredVersion);
            int callCode = helper.Call_SDKOwnershipCheck();
            Debug.Log("[TwitchHelper.RequestAuthSessionTicketString] " + callCode);
            // Any nonzero code fails, including -4, which scr_TwitchSDKHelper returns when the
            // native call throws.
            if(callCode != 0)
            {
                Debug.Log("[TwitchHelper.RequestAuthSessionTicketString] Authentication check failure with " + callCode);
                throw new TwitchHelperException(100, "TwitchCode " + callCode);
            }

            _isChecked = true;
            // The flag is set before the callback runs, so an exception thrown by the callback
            // does not cause a recheck on the next request.
            pCallback(token);
        }else
        {
            AuthSessionTicketStringResponse token = new AuthSessionTicketStringResponse("ANY_VALUE");
            pCallback(token);
        }
    }
}
