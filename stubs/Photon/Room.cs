// Stand-in for PUN's RoomInfo, Room, RoomOptions, TypedLobby and LobbyType.
using ExitGames.Client.Photon;

public enum LobbyType : byte { Default = 0 }

public class TypedLobby
{
	public LobbyType Type;
}

public class RoomOptions
{
	public bool IsVisible = true;
	public bool IsOpen = true;
	public byte MaxPlayers;
	public bool CleanupCacheOnLeave = true;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby = new string[0];

	public bool isVisible { get { return IsVisible; } set { IsVisible = value; } }
	public bool isOpen { get { return IsOpen; } set { IsOpen = value; } }
	public byte maxPlayers { get { return MaxPlayers; } set { MaxPlayers = value; } }
}

public class RoomInfo
{
	public string Name { get; protected set; }
	public bool IsOpen { get; protected set; } = true;
	public bool IsVisible { get; protected set; } = true;
	public int PlayerCount { get; protected set; }
	public Hashtable CustomProperties { get; } = new Hashtable();
}

// The offline room: its one player (ID 1) is the master client.
public class Room : RoomInfo
{
	internal readonly int masterClientId = 1;

	public bool open { get { return IsOpen; } set { IsOpen = value; } }
	public bool visible { get { return IsVisible; } set { IsVisible = value; } }

	internal Room(string roomName, RoomOptions options)
	{
		Name = roomName;
		PlayerCount = 1;
		// This stub drops the options' MaxPlayers and CustomRoomPropertiesForLobby, while PUN's
		// Room keeps both.
		if (options == null) return;
		IsOpen = options.IsOpen;
		IsVisible = options.IsVisible;
		if (options.CustomRoomProperties != null)
			foreach (System.Collections.DictionaryEntry e in options.CustomRoomProperties) CustomProperties[e.Key] = e.Value;
	}
}
