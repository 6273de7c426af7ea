/*
 * Runs the calibration scene as an endless demo. StartGame loads the tutorial chart from
 * Resources, sets the music clip, spawns the notes and starts the music. It also disables every
 * ring button's collider so the notes play out without taps. GameOver restarts the song
 * immediately, so the loop does not end on its own.
 */
using UnityEngine;

public class CalibrationSceneGameManager : AbstractGameManager
{
	public static CalibrationSceneGameManager instance;
	public GameSceneRing ring;
	public AudioClip audio;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		StartGame ();
		// Runs after StartGame, so the ring adapts once the song's notes have been spawned.
		ring.AdaptButtonCount();
	}

	public void StartGame ()
	{
		TextAsset difficulty = Resources.Load ("PlayerTutorialSong", typeof(TextAsset)) as TextAsset;
		
		SimpleJSON.JSONNode mrlaJson = SimpleJSON.JSON.Parse (difficulty.text);
		
		MusicManager.instance.GetComponent<AudioSource> ().clip = audio;
		
		// The state is CountDown while notes spawn, then becomes Playing before the music starts.
		gameState = GameState.CountDown;
		
		Song song = Song.CreateFromJSON (mrlaJson, Song.Difficulty.Easy);
		
		CalibrationSceneNoteManager.instance.SpawnNotes (song);
		
		gameState = GameState.Playing;
		
		MusicManager.instance.StartGame ();
		
		GameSceneRingButton[] buttons = GameSceneRing.instance.buttons;
		for (int i = 0; i < buttons.Length; i++) {
			GameSceneRingButton button = buttons [i];
			button.GetComponent<CircleCollider2D> ().enabled = false;
		}
	}
	
	void Update ()
	{
	}

	public void TogglePause ()
	{
		// Toggling switches only between Playing and Paused; in CountDown or Finished it does
		// nothing.
		if (gameState == GameState.Playing) {
			PauseGame ();
		}  else if (gameState == GameState.Paused) {
			gameState = GameState.Playing;
			MusicManager.instance.GetComponent<AudioSource> ().Play ();
		}
	}
	
	public void PauseGame ()
	{
		gameState = GameState.Paused;
		MusicManager.instance.GetComponent<AudioSource> ().Pause ();
	}
	
	public override void GameOver ()
	{
		gameState = GameState.Finished;
		StartGame ();
	}
}
