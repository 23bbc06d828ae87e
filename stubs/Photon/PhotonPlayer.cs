// Stand-in for PUN's PhotonPlayer: ID, nick name and custom properties; players are equal by ID.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string NickName { get; set; }
	public bool IsLocal { get; }
	public Hashtable CustomProperties { get; } = new Hashtable();

	public bool IsMasterClient { get { return PhotonNetwork.room != null && ID == PhotonNetwork.room.masterClientId; } }

	public PhotonPlayer(bool isLocal, int actorID, string name)
	{
		IsLocal = isLocal;
		ID = actorID;
		NickName = name;
	}

	// String keys only; a null value removes the key.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		foreach (System.Collections.DictionaryEntry e in propertiesToSet)
			if (e.Key is string key)
			{
				if (e.Value == null) CustomProperties.Remove(key);
				else CustomProperties[key] = e.Value;
			}
		PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", this, propertiesToSet);
	}

	public override bool Equals(object p) { return p is PhotonPlayer pp && pp.ID == ID; }
	public override int GetHashCode() { return ID; }
}
