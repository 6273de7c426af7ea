// Stand-in for Photon PUN (old ~1.2x API, global namespace): RoomInfo (a room as the lobby lists it,
// with only its lobby-listed properties) and Room (the room this client is in).
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomInfo
{
	int count;

	internal RoomInfo(string name, Hashtable customProperties, int maxPlayers, int playerCount, bool open)
	{
		this.name = name;
		this.customProperties = customProperties;
		this.maxPlayers = (byte)maxPlayers;
		this.open = open;
		count = playerCount;
	}

	public string name { get; private set; }
	public Hashtable customProperties { get; private set; }
	public byte maxPlayers { get; private set; }
	public bool open { get; private set; }
	public virtual int playerCount { get { return count; } }
}

public class Room : RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal int masterId;

	internal Room(string name, Hashtable customProperties, int maxPlayers, bool open)
		: base(name, customProperties, maxPlayers, 0, open)
	{
	}

	public override int playerCount { get { return players.Count; } }

	// Sets the given keys (null removes one) and shares them with the room's players and the lobby.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		PhotonNetwork.Merge(customProperties, propertiesToSet);
		if (PhotonNetwork.room == this)
			PhotonNetwork.SendRoomProperties(propertiesToSet);
	}

	internal PhotonPlayer Find(int id)
	{
		return players.Find(p => p.ID == id);
	}
}
