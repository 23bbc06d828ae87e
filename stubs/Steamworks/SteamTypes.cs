// Stand-in for Steamworks.NET's ids, results and the callback structs that src names.
namespace Steamworks
{
	/// <summary>
	/// Only two results are listed; Steamworks.NET's EResult has many more, with these two at the
	/// same values.
	/// </summary>
	public enum EResult
	{
		k_EResultFail = 2,
		k_EResultNotLoggedOn = 21,
	}

	public struct CSteamID
	{
		public ulong m_SteamID;

		public CSteamID(ulong id) { m_SteamID = id; }

		public static explicit operator CSteamID(ulong id) => new CSteamID(id);
		public static explicit operator ulong(CSteamID id) => id.m_SteamID;
		public override string ToString() => m_SteamID.ToString();
	}

	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint id) { m_AppId = id; }
	}

	public struct HAuthTicket
	{
		public static readonly HAuthTicket Invalid = new HAuthTicket(0);
		public uint m_HAuthTicket;

		public HAuthTicket(uint handle) { m_HAuthTicket = handle; }

		public static bool operator ==(HAuthTicket a, HAuthTicket b) => a.m_HAuthTicket == b.m_HAuthTicket;
		public static bool operator !=(HAuthTicket a, HAuthTicket b) => !(a == b);
		public override bool Equals(object o) => o is HAuthTicket t && t == this;
		public override int GetHashCode() => m_HAuthTicket.GetHashCode();
	}

	public struct GetAuthSessionTicketResponse_t
	{
		public HAuthTicket m_hAuthTicket;
		public EResult m_eResult;
	}

	public struct DlcInstalled_t
	{
		public AppId_t m_nAppID;
	}

	public struct GameLobbyJoinRequested_t
	{
		public CSteamID m_steamIDLobby;
	}

	public struct LobbyEnter_t
	{
		public ulong m_ulSteamIDLobby;
	}
}
