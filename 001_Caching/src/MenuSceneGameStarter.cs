/*
 * Moves the player from the menu scene to the game scene once the chosen song's assets are loaded.
 * LoadToGameScene records the song and difficulty, removes ads and the menu scene, and schedules
 * three delayed jobs: cache flushing, unloading unused assets, then StartLoadingResources. The
 * readers started there fill the background array and audio clip through callbacks, each setting
 * one ready flag. While startingGame is true, Update polls the four flags; once all are set, the
 * loaded data is copied into SceneParameters, the match panel is notified and startingGame is
 * cleared so the handoff runs once.
 */
using UnityEngine;

public class MenuSceneGameStarter : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it points at whichever starter woke most recently.
	/// </summary>
	public static MenuSceneGameStarter instance;

	public LoadingDialog loadingDialog;
	public MenuSceneNotificationManager notificationManager;

	public string gameMode;

	private SongMetaData startingSongMeta;
	private int startingSongDifficulty;
	private bool startingRandomMode;
	private bool needStory;

	private string sessionCode;
	public bool isMultiplayer = false;
	public bool isMultiplayerMaster;
	public string matchToken;

	public bool startingGame = false;
	/// <summary>
	/// Each flag is set either by a loader callback or directly by StartLoadingResources when that
	/// asset is skipped; EnterGameSceneIfReady waits for all four.
	/// </summary>
	public bool audioClipReady = false;
	public bool backgroundSprite0Ready = false;
	public bool backgroundSprite1Ready = false;
	public bool backgroundSprite2Ready = false;
	public SceneDestroyer sceneDestroyer;

	private Sprite[] backgroundSprites;
	private AudioClip audioClip;
	private Song song;
	private Robot robot;
	private string[] story;
	public MenuSceneMatchPanel matchingDialog;

	public void Awake()
	{
		instance = this;
	}

	public void LoadToGameScene(int songId, int difficulty, MenuSceneMatchPanel matchingDialog)
	{
		startingGame = true;
		this.matchingDialog = matchingDialog;
		startingSongMeta = GlobalVariables.GetSongMetaData(songId);
		startingSongDifficulty = difficulty;
		// The delays order the work: caches are flushed at 0.5 s, unused assets are unloaded at 1
		// s, and loading starts at 1.5 s, so the unload runs before the new background and audio
		// are read.
		ReliableDelayedInvokation.AddInvokation(gameObject, delegate(){
			Resources.UnloadUnusedAssets();
		}, 1);
		ReliableDelayedInvokation.AddInvokation(gameObject, StartLoadingResources, 1.5f);
		AdManager.DestroyAds();
		sceneDestroyer.DestroyScene();
		ReliableDelayedInvokation.AddInvokation(gameObject, delegate(){
			ItemIconCache.Flush(ITEM_ICON_TYPE.getPopup);
			SpriteHelper.ClearCache();
			SongCoverCache.ReportUsage(songId);
			SongCoverCache.Flush(3);
		}, 0.5f);
	}

	void Update()
	{
		if(startingGame)
		{
			EnterGameSceneIfReady();
		}
	}

	private void EnterGameSceneIfReady ()
	{
		if(audioClipReady &&
		   backgroundSprite0Ready &&
		   backgroundSprite1Ready &&
		   backgroundSprite2Ready)
		{
			// With no art profile, backgroundFocus keeps whatever value SceneParameters already
			// held.
			if(startingSongMeta.artProfile != null)
			{
				SceneParameters.Game.backgroundFocus = startingSongMeta.artProfile.backgroundFocus;
			}
			SceneParameters.Game.audioClip = audioClip;
			SceneParameters.Game.backgroundSprites = backgroundSprites;
			if(story != null)
			{
				SceneParameters.Game.storyContents = story;
			}
			else
			{
				SceneParameters.Game.storyContents = null;
			}
			if(matchingDialog != null)
			{
				// The panel is notified once and then dropped from this starter.
				matchingDialog.OnReadyForGameScene();
				matchingDialog = null;
			}
			SceneParameters.Menu.state = MenuScene.instance.state;

			// Clearing the flag stops Update from polling, so this block runs once per
			// LoadToGameScene call.
			startingGame = false;
		}
	}

	private void OnBackgroundSprite0Loaded(Sprite sprite)
	{
		backgroundSprites[0] = sprite;
		backgroundSprite0Ready = true;
	}
	private void OnBackgroundSprite1Loaded(Sprite sprite)
	{
		backgroundSprites[1] = sprite;
		backgroundSprite1Ready = true;
	}
	private void OnBackgroundSprite2Loaded(Sprite sprite)
	{
		backgroundSprites[2] = sprite;
		backgroundSprite2Ready = true;
	}

	void StartLoadingResources ()
	{
		// 画像
		backgroundSprites = new Sprite[3];

		LocalLargeSpriteReader reader0, reader1, reader2;


		// Background 0 is read only when the art profile lists a nonzero-size "background0" file;
		// otherwise its flag is set at once and slot 0 stays null.
		if(startingSongMeta.artProfile != null && startingSongMeta.artProfile.GetFileProfileByName("background0").fileSize > 0){
			// Slot 0 reuses the reader already on this object, while slots 1 and 2 add new reader
			// components on each call.
			reader0 = GetComponent<LocalLargeSpriteReader>();
			if(GlobalVariables.GetMemoryProfile() == GlobalVariables.MemoryProfile.Low){
				reader0.targetWidth = 512;
			}
			reader0.listener += OnBackgroundSprite0Loaded;
			reader0.StartReading(startingSongMeta.BackgroundImageFilenames[0]);
		}
		else{
			backgroundSprite0Ready = true;
		}

		// On a low memory profile, slot 0 is read at width 512 and slots 1 and 2 are skipped and
		// left null.
		if(GlobalVariables.GetMemoryProfile() == GlobalVariables.MemoryProfile.Low){
			backgroundSprite1Ready = true;
			backgroundSprite2Ready = true;
		}else{
			if(startingSongMeta.artProfile != null && startingSongMeta.artProfile.GetFileProfileByName("background1").fileSize > 0){
				reader1 = gameObject.AddComponent<LocalLargeSpriteReader>();
				reader1.listener += OnBackgroundSprite1Loaded;
				reader1.StartReading(startingSongMeta.BackgroundImageFilenames[1]);
			}
			else{
				backgroundSprite1Ready = true;
			}

			if(startingSongMeta.artProfile != null && startingSongMeta.artProfile.GetFileProfileByName("background2").fileSize > 0){
				reader2 = gameObject.AddComponent<LocalLargeSpriteReader>();
				reader2.listener += OnBackgroundSprite2Loaded;
				reader2.StartReading(startingSongMeta.BackgroundImageFilenames[2]);
			}
			else{
				backgroundSprite2Ready = true;
			}
		}

		// 曲
		{
			// Audio has no skip path: audioClipReady turns true only when this listener fires, so
			// the scene switch waits for it.
			LocalAudioClipReader reader = GetComponent<LocalAudioClipReader>();
			reader.listener += delegate(AudioClip clip)
			{
				audioClip = clip;
				audioClipReady = true;
			};
			reader.StartReading(startingSongMeta.AudioFilename);
		}
	}
}
