using UnityEngine;
using SimpleJSON;

public class TutorialSceneGameManager : AbstractGameManager 
{
	public static TutorialSceneGameManager instance;
	public AudioClip audio;
	
	void Awake()
	{
		instance = this;
		SkyLogger.Log("✨TutorialSceneGameManager Awake");
	}

	// Use this for initialization
	void Start () 
	{
		// if we came here straight from the menu scene, the SceneParameters won't have been set, so
		// we need to load song themselves.
		if(SceneParameters.Game.song == null)
		{
			// Falls back to the bundled beginner song, parsed at Easy difficulty.
			var file = Resources.Load("songs/beginner", typeof(TextAsset)) as TextAsset;
			var songJSON = JSON.Parse(file.text);
			SceneParameters.Game.song = Song.CreateFromJSON(songJSON, Song.Difficulty.Easy);
		}
		
		StartGame();
	}
	
	/// <summary>
	/// Starts the game
	/// </summary>
	public void StartGame()
	{
		var song = SceneParameters.Game.song;
		
		// only start the game if it hasn't been started yet
		if(gameState != GameState.NotStarted)
		{
			return;
		}
		
        MusicManager.instance.GetComponent<AudioSource>().clip = audio;
		
        gameState = GameState.CountDown;
		// The shared game manager is kept in step so code reading its state sees the tutorial's
		// state.
		GameSceneGameManager.instance.gameState = gameState;
		
		TutorialSceneNoteManager.instance.SpawnNotes(song);

                    gameState = GameState.Playing;
                   
                    GameSceneGameManager.instance.gameState = gameState;

		MusicManager.instance.StartGame();
		
		var buttons = GameSceneRing.instance.buttons;
        // Ring button colliders are switched off so touches on the ring do nothing during the
        // tutorial.
        for(var i = 0; i < buttons.Length; i++)
		{
			var button = buttons[i];
			button.GetComponent<CircleCollider2D>().enabled = false;
		}
	}
	
	void Update()
	{
		
	}
	
	public void TogglePause()
	{
		if(this.gameState == GameState.Playing)
			this.PauseGame();
		else if (this.gameState == GameState.Paused)
		{
            gameState = GameState.Playing;
            MusicManager.instance.GetComponent<AudioSource>().Play();
		}
	}
	
	public void PauseGame()
	{
		this.gameState = GameState.Paused;
		MusicManager.instance.GetComponent<AudioSource>().Pause();
	}
	
	public override void GameOver()
	{
		SkyLogger.Log("✨GameOver!");
		gameState = GameState.Finished;
		
		TutorialSceneUI.instance.RequestSwitchToMenuScene();
	}
}
