// Stand-in for Photon PUN (old ~1.2x API, global namespace): PhotonPlayer, a player in the current
// room (or the local player, whose name and properties are kept before and between rooms).
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	readonly bool isLocal;
	string playerName = "";

	internal PhotonPlayer(bool isLocal)
	{
		this.isLocal = isLocal;
	}

	// The player's number in the current room (1, 2, ... in joining order); -1 outside a room.
	public int ID { get; internal set; } = -1;

	public Hashtable customProperties { get; } = new Hashtable();

	public string name
	{
		get { return playerName; }
		set
		{
			playerName = value;
			if (isLocal)
				PhotonNetwork.SendPlayer(this, null);
		}
	}

	// The earliest player still in the room.
	public bool isMasterClient
	{
		get { return PhotonNetwork.room != null && PhotonNetwork.room.masterId == ID; }
	}

	// Sets the given keys (null removes one) and shares them with the room's other players.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		PhotonNetwork.Merge(customProperties, propertiesToSet);
		if (isLocal || PhotonNetwork.room != null && PhotonNetwork.room.Find(ID) == this)
			PhotonNetwork.SendPlayer(this, propertiesToSet);
	}

	internal void SetNameLocally(string value)
	{
		playerName = value;
	}
}
