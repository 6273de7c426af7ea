/*
 * Loads a tutorial note chart chosen by a NoteConfig, spawns its notes, starts the music, and then
 * checks touches each frame while playing. Scores arrive through UpdateScore. GameOver compares
 * the counter's percentage with the passing threshold and calls either the success or the failure
 * callback once. The static instance is set in Awake so other components can reach the current
 * manager.
 */
using System;
using UnityEngine;

public class BeginnerSceneGameManager : AbstractGameManager
{
	
	public enum NoteConfig
	{
		
		Tap = 0,
		
		Double = 1,
		
		Long = 2,
		
		Slide = 3,
		
		TrialPlay = 4
	}

	
	/// <summary>
	/// This is assigned in Awake, so it refers to the most recently awakened manager.
	/// </summary>
	public static BeginnerSceneGameManager instance;

	
	public BeginnerSceneNoteManager noteManager;

	
	public BeginnerSceneScoreCounter scoreCounter;

	
	public AudioClip audio;

	
	public AudioClip audioForTrialPlay;

	
	public float passingPercentage;

	
	public System.Action onSuccess;

	
	public System.Action onFailure;

	
	private NoteTouchDetector touchDetector;

	
	
	private void Awake()
	{
		instance = this;
	}

	
	
	private void Start()
	{
		touchDetector = GetComponent<NoteTouchDetector>();
	}

	
	
	public void StartGame(NoteConfig noteConfig, float passingPercentage, System.Action onSuccess, System.Action onFailure)
	{
		SkyLogger.Log("BeginnerSceneGameManager.StartGame");
		scoreCounter.Reset();
		// Trial play uses its own chart and also swaps in the trial audio clip; the other configs
		// keep the current clip.
		if (noteConfig == NoteConfig.TrialPlay)
		{
			TextAsset textAsset = Resources.Load("Tutorial/note4", typeof(TextAsset)) as TextAsset;
			SimpleJSON.JSONNode jsonNode = SimpleJSON.JSON.Parse(textAsset.text);
			SceneParameters.Game.song = Song.CreateFromJSON(jsonNode, Song.Difficulty.Easy);
			audio = audioForTrialPlay;
		}
		else
		{
			TextAsset textAsset2 = null;
			if (noteConfig == NoteConfig.Tap)
			{
				textAsset2 = Resources.Load("Tutorial/note21", typeof(TextAsset)) as TextAsset;
			}
			else if (noteConfig == NoteConfig.Double)
			{
				textAsset2 = Resources.Load("Tutorial/note31", typeof(TextAsset)) as TextAsset;
			}
			else if (noteConfig == NoteConfig.Long)
			{
				textAsset2 = Resources.Load("Tutorial/note41", typeof(TextAsset)) as TextAsset;
			}
			else if (noteConfig == NoteConfig.Slide)
			{
				textAsset2 = Resources.Load("Tutorial/note51", typeof(TextAsset)) as TextAsset;
			}
			SimpleJSON.JSONNode jSONNode = SimpleJSON.JSON.Parse(textAsset2.text);
			SceneParameters.Game.song = Song.CreateFromJSON(jSONNode, Song.Difficulty.Easy);
		}
		this.passingPercentage = passingPercentage;
		this.onSuccess = onSuccess;
		this.onFailure = onFailure;
		StartGame();
	}

	
	
	/// <summary>
	/// The clip must be assigned before MusicManager starts. The state stays CountDown only while
	/// notes spawn and then becomes Playing.
	/// </summary>
	private void StartGame()
	{
		((Component)MusicManager.instance).GetComponent<AudioSource>().clip = audio;
		gameState = GameState.CountDown;
		Song song = SceneParameters.Game.song;
		noteManager.SpawnNotes(song);
		gameState = GameState.Playing;
		MusicManager.instance.StartGame();
	}

	
	
	private void Update()
	{
		if (gameState == GameState.Playing)
		{
			touchDetector.CheckTouch();
		}
	}

	
	/// <summary>
	/// Restarts as trial play with a 70 percent pass mark and keeps the callbacks already stored.
	/// </summary>
	public override void OnCountdownCompleted()
	{
		StartGame(NoteConfig.TrialPlay, 70f, onSuccess, onFailure);
	}

	
	
	public void UpdateScore(NotePressedGrade grade)
	{
		// Undetermined grades are dropped so they never reach the score counter.
		if (grade != NotePressedGrade.Undetermined)
		{
			scoreCounter.AddScore(grade);
		}
	}

	
	
	public override void GameOver()
	{
		gameState = GameState.Finished;
		SkyLogger.Log("BeginnerSceneGameManager.GameOver");
		// A percentage equal to the threshold passes, for example 70 against 70.
		if (scoreCounter.percentage >= passingPercentage)
		{
			if (onSuccess != null)
			{
				onSuccess();
			}
		}
		else if (onFailure != null)
		{
			onFailure();
		}
		// Clearing both callbacks makes any repeated GameOver call report nothing.
		onSuccess = null;
		onFailure = null;
	}
}
