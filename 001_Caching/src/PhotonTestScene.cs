using UnityEngine;

public class PhotonTestScene : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
		// Connects with the given version string; only clients using the same string see each
		// other.
		PhotonNetwork.ConnectUsingSettings("1.0");
	}

	void Update()
	{
	}

	// invoked when logged in the server(see photon app-dashboard)
	void OnJoinedLobby()
	{
		UnityEngine.Debug.Log("OnJoined Lobby");

		// join the test room, creating it if it does not exist
		PhotonNetwork.JoinRoom("testingroom1", true);
	}

	// invoked when joining a room failed
	void OnPhotonRandomJoinFailed()
	{
		UnityEngine.Debug.Log("Join failed");

		// create a new room
		PhotonNetwork.CreateRoom("testingroom1");
	}

	void OnReceivedRoomListUpdate()
	{
		UnityEngine.Debug.Log("room name ");
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		foreach (RoomInfo r in rooms)
		{
			UnityEngine.Debug.Log("room name "+r.name);
		}
	}

	// invoked when a room is joined or created
	void OnJoinedRoom()
	{
		UnityEngine.Debug.Log("OnJoined Room");
		// Loads the game scene as soon as a room is joined or created.
		Application.LoadLevel("GameScene");
	}
}
