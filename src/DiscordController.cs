// Discord rich presence and invites: keeps what the Discord desktop client is to show. No client is
// connected here, so there is nothing to show and no invite to offer.
public class DiscordController
{
	private static DiscordController gInstance;

	public bool m_DiscordConnected;

	public bool m_InGame;

	// "room,region,version", the secret a friend joins the current online room with.
	public string m_JoinSecret;

	public static DiscordController Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new DiscordController();
			}
			return gInstance;
		}
	}

	public void UpdatePresence(bool _inGame)
	{
		m_InGame = _inGame;
		UpdateInvite();
	}

	public void UpdateInvite()
	{
		bool canInvite = m_DiscordConnected && PhotonNetwork.room != null && !PhotonNetwork.offlineMode;
		m_JoinSecret = canInvite ? FTKUtil.EncodeJoinSecret(PhotonNetwork.room.Name, PhotonHandler.BestRegionCodeInPreferences, FTKVersion.Instance.GetVersionFull()) : null;
	}
}
