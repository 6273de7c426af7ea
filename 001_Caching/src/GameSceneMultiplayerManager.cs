/*
 * Tracks whether the game runs solo or against a Photon opponent. Opponent lookups for the player,
 * id and score counter go through the Photon manager only in Photon mode and return null
 * otherwise. Switching modes shows or hides the opponent UI and disconnects Photon when leaving
 * Photon mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameSceneMultiplayerManager : MonoBehaviour {

	public enum MultiplayerMode {
		Single, 
		Photon
	}

	public static GameSceneMultiplayerManager instance;

	public MultiplayerMode multiplayerMode;

	public GameScenePhotonManager photonManager;

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// Any mode other than Single counts as multiplayer.
	/// </summary>
	public bool IsMultiplayer(){
		return multiplayerMode != MultiplayerMode.Single;
	}

	public int GetOpponentPlayerId(){
		if (GetPlayer () != null) {
			return GetPlayer ().id;
		} else {
			// Returns 0 when there is no opponent player, which includes Single mode.
			return 0;
		}
	}

	public Player GetPlayer(){
		if (multiplayerMode == MultiplayerMode.Single) {
			return null;
		} else if(multiplayerMode == MultiplayerMode.Photon) {
			return photonManager.opponentPlayer;
		} else {
			return null;
		}
	}

	public void SetMultiplayerMode(MultiplayerMode mode){
		multiplayerMode = mode;
		Player player = GetPlayer ();
		GameSceneUI.instance.foeProfileView.gameObject.SetActive (IsMultiplayer ());
		GameSceneUI.instance.leadingDisplay.gameObject.SetActive (IsMultiplayer ());
		if (mode != MultiplayerMode.Photon) {
			photonManager.Disconnect ();
		}
	}

	public void OnOpponentDisconnected(){
		SkyLogger.Log ("OnOpponentDisconnected");
		GameSceneGameManager.instance.OnOpponentWithdraw ();
	}

	public void DecideOpponentWithdraw(){
		// Marks the opponent's score counter as disconnected; this is separate from the withdraw
		// notice that OnOpponentDisconnected forwards to the game manager.
		photonManager.scoreCounter.foeDisconnected = true;
	}

	public void OnNotePrepared(List<NoteModel> notes){
	}

	public void OnMusicStarted(){
	}

	public GameSceneScoreCounter GetOpponentScoreCounter(){
		if (multiplayerMode == MultiplayerMode.Single) {
			return null;
		} else if(multiplayerMode == MultiplayerMode.Photon) {
			return photonManager.scoreCounter;
		} else {
			return null;
		}
	}

}
