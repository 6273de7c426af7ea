/*
 * Stores itself as the static instance and, on start or Reset, disconnects Photon and zeroes the
 * Photon manager's song, difficulty, play id and match token. It then asks the robot manager for
 * identity, stops play and logs the reset.
 */
using UnityEngine;

public class RobotScene : MonoBehaviour {
	
	public static RobotScene instance;
	
	void Start () {
		instance = this;
		Reset();
	}
	
	void Update () {
		
	}
	
	public void Reset() {
		PhotonNetwork.Disconnect();
		
		RobotScenePhotonManager.instance.currentSongId = 0;
		RobotScenePhotonManager.instance.currentDifficultyAsInt = 0;
		RobotScenePhotonManager.instance.currentPlayId = 0;
		RobotScenePhotonManager.instance.currentMatchToken = string.Empty;
		RobotSceneRobotManager.instance.RobotRequestIdentity();
		RobotSceneGameManager.instance.playing = false;
		RobotSceneUI.instance.Log("<RESET>");
	}
}
