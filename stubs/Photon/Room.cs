// Stand-in for Photon PUN's RoomInfo (a room of the lobby list, with its lobby-listed properties) and Room (the
// room the client is in, whose properties and state it may change).
using System.Collections;

public class RoomInfo
{
	protected Hashtable props;
	protected bool openField;
	protected int maxPlayersField;
	protected int playerCountField;

	public RoomInfo(string name, Hashtable properties, bool open, int maxPlayers, int playerCount)
	{
		this.name = name;
		props = properties ?? new Hashtable();
		openField = open;
		maxPlayersField = maxPlayers;
		playerCountField = playerCount;
	}

	public string name { get; private set; }
	public Hashtable customProperties { get { return props; } }
	public bool open { get { return openField; } }
	public int maxPlayers { get { return maxPlayersField; } }
	public int playerCount { get { return playerCountField; } }
}

public class Room : RoomInfo
{
	public Room(string name, Hashtable properties, bool open, int maxPlayers) : base(name, properties, open, maxPlayers, 0) { }

	public new int playerCount { get { return PhotonNetwork.playerList.Length; } }
	public new bool open
	{
		get { return openField; }
		set { openField = value; PhotonNetwork.SendRoomState(openField, maxPlayersField); }
	}
	public new int maxPlayers
	{
		get { return maxPlayersField; }
		set { maxPlayersField = value; PhotonNetwork.SendRoomState(openField, maxPlayersField); }
	}

	internal void SetState(bool open, int maxPlayers) { openField = open; maxPlayersField = maxPlayers; }

	// Merged here at once (a null value removes the key) and sent to the room for the others.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		PhotonNetwork.Merge(props, propertiesToSet);
		PhotonNetwork.SendRoomProperties(propertiesToSet);
	}
}
