using UnityEngine;

public class MainMenuController : MonoBehaviour
{
	public UILabel networkStatusLabel ;
	public UIButton playButton ;
	public UILabel onAirLabel ;
	
	private float countDown ;
	private bool findingPeer ;
	private bool peerFounded ;
	
	#region Start
	
	void Start ()
	{
		// Init name
		PhotonNetwork.player.name = SystemInfo.deviceModel ;
		
		// Test
		PhotonNetwork.logLevel = PhotonLogLevel.Informational ;
		
		if (PhotonNetwork.connected) {
			// Button is active
			playButton.gameObject.SetActive (true) ;
			// The label shows only when an open room has a free seat, meaning an opponent is
			// waiting.
			onAirLabel.gameObject.SetActive (isOnAir ()) ;
			networkStatusLabel.text = string.Empty ;
		} else {
			PhotonNetwork.ConnectUsingSettings (ServerInfo.photonGameVersion) ;
			onAirLabel.gameObject.SetActive (false) ;
			playButton.gameObject.SetActive (false) ;
			networkStatusLabel.text = LocalizationManager.instance.GetText (18000) ;
		}
		
	} // end Start


	#endregion Start
	
	#region SinglePlay

	public void SinglePlay ()
	{
		bool isMatched = false ;
		
		// Countdown
		countDown = 10 ;
		
		// Reset properties
		findingPeer = true ;
		peerFounded = false ;
		
		// Disable buttons
		playButton.gameObject.SetActive (false) ;
		
		// - 상대방 방 찾기
		// Get roomlist and try join
		RoomInfo[] rooms = PhotonNetwork.GetRoomList () ;
		RoomInfo room ;
		
		// Only the first suitable room is joined. If no room qualifies, or the list is empty, a
		// new room is created instead.
		foreach (RoomInfo r in rooms) {
			if (!r.open) {
				continue ;
			}
			
			// Full rooms are skipped, so JoinRoom is only attempted on a room that had a free seat
			// when the room list was last received.
			if (r.playerCount >= r.maxPlayers) {
				continue ;
			}
			
			room = r ; 
			isMatched = true ;
			
			PhotonNetwork.JoinRoom (room.name) ;
			
			break ;
		}
		
		if (!isMatched) {
			// - 방 만들기
			System.Guid roomKey = System.Guid.NewGuid () ;
			// Create room
			PhotonNetwork.CreateRoom (roomKey.ToString (), true, true, 2) ;
			
		}
		
	} // end SinglePlay
	
	#endregion SinglePlay
	
	#region Update
	
	/// <summary>
	/// Drives the matchmaking countdown. It runs only while findingPeer is set. When the timer
	/// reaches zero the game scene loads, whether or not a peer joined.
	/// </summary>
	void Update ()
	{
		// Countdown : find peer
		if (findingPeer) {
			
			// Countdown for find peer
			countDown -= Time.deltaTime ;
			
			// The label shows the whole seconds left, so it reads 9 after the first fraction of a
			// second of a 10 second wait.
			if (0 < countDown) {
				if (!peerFounded) {
					// View countdown
					networkStatusLabel.text = LocalizationManager.instance.GetText (18314) + (int)countDown + LocalizationManager.instance.GetText (18510) ;
				}
			} else {
				// change to countdown scene
				Application.LoadLevel ("GameScene") ;
			}
		}
		
	} // end Update
	
	#endregion Update
	
	#region Photon
	
	// networkstatus 변경 & 네트워크 연결하기
	void OnConnectedToPhoton ()
	{
		networkStatusLabel.text = LocalizationManager.instance.GetText (18166) ;
		
	} // end OnConnectedToPhoton
	
	void OnFailedToConnectToPhoton ()
	{
		networkStatusLabel.text = LocalizationManager.instance.GetText (18264) ;
		
	} // end OnFailedToConnectToPhoton
	
	
	void OnJoinedLobby ()
	{
		// Clear networkstatus 
		networkStatusLabel.text = string.Empty ;
		playButton.gameObject.SetActive (true) ;
		
	} // end OnJoinedLobby
	
	void OnPhotonCreateRoomFailed ()
	{
		networkStatusLabel.text = LocalizationManager.instance.GetText (18326) ;
		
	} // end OnPhotonCreateRoomFailed
	
	void OnJoinedRoom ()
	{
		// This only fires for the player who joined an existing room. In that case the host is
		// already present, and playerList[1] is taken as the peer's name.
		if (PhotonNetwork.playerList.Length == 2) {
			// Get peer
			networkStatusLabel.text = LocalizationManager.instance.GetText (18362) + PhotonNetwork.playerList [1].name ;
			
			// - start timer
			countDown = 1 ;
			peerFounded = true ;
			
		}
	} // end OnJoinedRoom
	
	/// <summary>
	/// This only fires for the room creator when the second player arrives. Rooms are created with
	/// two seats, so one arrival fills them.
	/// </summary>
	void OnPhotonPlayerConnected (PhotonPlayer otherPlayer)
	{
		// Peer discovered & joined the room
		networkStatusLabel.text = LocalizationManager.instance.GetText (18362) + otherPlayer.name ;
		
		// - start timer
		countDown = 1 ;
		peerFounded = true ;
		
	} // end OnPhotonPlayerConnected
	
	void OnLeftRoom ()
	{
		
		networkStatusLabel.text = LocalizationManager.instance.GetText (18400) ;
		
	} // end OnLeftRoom
	
	void OnLeftLobby ()
	{
		
		networkStatusLabel.text = LocalizationManager.instance.GetText (18422) ;
		
	} // end OnLeftLobby
	
	void OnDisconnectedFromPhoton ()
	{
		networkStatusLabel.text = LocalizationManager.instance.GetText (18446) ;
		
	} // end OnDisconnectedFromPhoton
	
	void OnPhotonJoinRoomFailed (object[] codeAndMsg)
	{
		Debug.Log (LocalizationManager.instance.GetText (18522) + codeAndMsg [0] + LocalizationManager.instance.GetText (276) + codeAndMsg [1]) ;
	}
	
	
	#region Check if server is on air

	bool isOnAir ()
	{
		// Check room list for matchable peer
		
		RoomInfo[] rooms = PhotonNetwork.GetRoomList () ;
		
		foreach (RoomInfo r in rooms) {
			if (r.playerCount >= r.maxPlayers) {
				continue ;
			}
			
			if (!r.open) {
				continue ;
			}
			// Player is online
			return true ;
		}
		
		// No player is online
		return false ;
		
	} // end isOnAir



	#endregion Check if server is on air

	
	void OnReceivedRoomListUpdate ()
	{
		// This keeps the label in step with each room list refresh from the server.
		onAirLabel.gameObject.SetActive (isOnAir ()) ;
		
		
	} // end OnReceivedRoomListUpdate
	
	#endregion

	
} // end MainMenuController
