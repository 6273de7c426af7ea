using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class GameScene : MonoBehaviour
{
	// setting up instance
	public static GameScene instance;
	
	// UI stuffs
	public GameSceneComboDisplay comboDisplay;
	public ExitingMask exitMask;
	
	// misc state
	public CountdownDialog waitForOpponentFinishDialog;
	public bool waitForOppoentFinishExpired;
	private bool requestVerdictResponded;
	private ApiFailure failureOnRequestVerdict;

	////////////////////////////////
	// MonoBehaviour Cycle Method //
	////////////////////////////////

	void Awake()
	{
		// check dummy scene
		if (SceneParameters.Game.song == null)
		{
			// A missing song means the scene was opened without parameters. The early return
			// leaves instance unset.
			Application.LoadLevel("TitleScene");
			return;
		}
		
		// performance
		Application.targetFrameRate = 60;
		
		// misc
		Screen.autorotateToLandscapeLeft = false;
		// Turning off every autorotation keeps the screen in its current orientation during play.
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		
		// setting up instance
		instance = this;
	}
	
	void OnApplicationFocus(bool focusStatus)
	{
		// re-enters immersive mode on Android
		if (Application.platform == RuntimePlatform.Android)
		{
			// Re-applied on every focus change, since returning to the app can drop immersive
			// mode.
			DalberixAndroidHelper.EnterImmersiveFullscreenMode();
			DalberixAndroidHelper.StopMusicPlayer();
		}
	}
	
	void Start()
	{
		// track event on AppsFlyer and GA
		AnalyticHelper.TrackStart(this);
		
		// hide combo counter if "OFF"
		comboDisplay.gameObject.SetActive(PlayerPrefs.GetInt(LocalDataStorageKey.Setting.showComboCounter, 1) != 0);
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// close dialog instead if any
			if (!DialogCreator.instance.HandleBackButton())
			{
				// open pause
				GameSceneUI.instance.OnPauseButtonPressed();
			}
		}
	}
	
	void OnApplicationPause(bool paused)
	{
		// mute and unmute the game as necessary
		AudioListener.pause = paused;
		
		// pause the game and open the pause panel if it is playing
		if (paused)
		{
			// Only a running play is paused. Any other state, such as already paused or finished,
			// is left alone.
			if (GameSceneGameManager.instance.gameState == GameState.Playing)
			{
				GameSceneGameManager.instance.PauseGame();
				// The panel follows the state PauseGame actually left, so it stays hidden if the
				// game did not become Paused.
				GameSceneUI.instance.pausePanel.gameObject.SetActive(GameSceneGameManager.instance.gameState == GameState.Paused);
			}
		}
	}
	
	
	////////////////////
	// Abandon a play //
	////////////////////
	
	public void AbandonPlay()
	{
		// start loading
		AbandonPlayLoader loader = GetComponent<AbandonPlayLoader>();
		Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
		loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), GlobalVariables.play.id, new AbandonPlayLoader.SuccessListener(OnAbandonPlaySuccess), new AbandonPlayLoader.FailureLisener(OnAbandonPlayFailure), dialog);
	}
	
	public void OnAbandonPlaySuccess(JSONNode playerJson, JSONNode arenaTicketJson, Dialog dialogReference)
	{
		// disconnect photon
		GameScenePhotonManager.instance.Disconnect();
		
		// set global variable
		Player player = new Player();
		// Abandon replaces the player object with a fresh one, while cancel and verdict update the
		// existing one in place.
		player.ReadJson(playerJson);
		GlobalVariables.player = player;
		
		// set arena ticket
		if (arenaTicketJson != null)
		{
			GlobalVariables.arenaTicket = ArenaTicket.CreateFromJson(arenaTicketJson);
		}
		else
		{
			GlobalVariables.arenaTicket = null;
		}
		
		// switch scene
		dialogReference.dismissAction += GameSceneUI.instance.RequestSwitchToMenuScene;
		dialogReference.Dismiss();
	}
	
	public void OnAbandonPlayFailure(ApiFailure failure, Dialog dialogReference)
	{
		// The final argument and the retry callback let the helper offer AbandonPlay again after
		// the dialog closes.
		ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, AbandonPlay, true);
	}
	
	
	public void GameOver()
	{
		// The opponent also leaves after both plays are in; a game already over is not submitted twice.
		if (GameSceneGameManager.instance.gameState != GameState.Finished)
		{
			GameSceneGameManager.instance.GameOver();
		}
	}
	
	
	////////////////////
	// Cancel a match //
	////////////////////
	
	public void OnOpponentDidNotLoad()
	{
		// disconnect photon
		GameScenePhotonManager.instance.Disconnect();
		
		// cancel play
		CancelPlay();
	}
	
	private void CancelPlay()
	{
		// start loading
		CancelPlayLoader loader = GetComponent<CancelPlayLoader>();
		Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
		// The cancel loader takes the play id as a string, while the other loaders take it as is.
		loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), "" + GlobalVariables.play.id, new CancelPlayLoader.SuccessListener(OnCancelPlaySuccess), new CancelPlayLoader.FailureLisener(OnCancelPlayFailure), dialog);
	}
	
	private void OnCancelPlaySuccess(JSONNode playerJson, JSONNode arenaTicketJson, Dialog dialogReference)
	{
		// set global variable
		GlobalVariables.player.ReadJson(playerJson);
		
		// set arena ticket
		if (arenaTicketJson != null)
		{
			GlobalVariables.arenaTicket = ArenaTicket.CreateFromJson(arenaTicketJson);
		}
		else
		{
			GlobalVariables.arenaTicket = null;
		}
		
		// switch scene
		GameSceneUI.instance.RequestSwitchToMenuScene();
	}
	
	private void OnCancelPlayFailure(ApiFailure failure, Dialog dialogReference)
	{
		ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, CancelPlay, true);
	}
	
	
	////////////////////////
	// Navigate to Result //
	////////////////////////
	
	public void LoadForResultScene()
	{
		// disconnect photon
		GameScenePhotonManager.instance.Disconnect();
		
		// fade to black
		exitMask.listener += SubmitPlay;
		exitMask.gameObject.SetActive(true);
	}
	
	
	////////////////
	// Submit a play
	////////////////
	
	public void SubmitPlay()
	{
		// start loading
		SubmitPlayLoader loader = GetComponent<SubmitPlayLoader>();
		Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
		GameSceneScoreCounter scoreCounter = GameSceneGameManager.instance.scoreCounter;
		loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), GlobalVariables.play.id, scoreCounter.perfectData.GetValue(), scoreCounter.greatData.GetValue(), scoreCounter.goodData.GetValue(), scoreCounter.missData.GetValue(), scoreCounter.maxCombo, scoreCounter.score, scoreCounter.maxScore, scoreCounter.percentage, scoreCounter.GetFootprintAsString(), scoreCounter.collectedCollectibles.GetValue(), new SubmitPlayLoader.SuccessListener(OnSubmitPlaySuccess), new SubmitPlayLoader.FailureLisener(OnSubmitPlayFailure), dialog);
	}
	
	private void OnSubmitPlaySuccess(Dialog dialogReference)
	{
		// The continuation is attached before Dismiss so it runs once the loading dialog has
		// closed.
		dialogReference.dismissAction += OnSubmitPlayDialogDismissedOnSuccess;
		dialogReference.Dismiss();
	}
	
	private void OnSubmitPlayDialogDismissedOnSuccess()
	{
		// if match, start request verdict
		if (GlobalVariables.play.matchToken != 0)
		{
			// create a dialog to wait for opponent's score
			waitForOppoentFinishExpired = false;
			string dialogMessage = Localization.Get("Please wait for opponent to finish the game");
			// A 30-second countdown; when it runs out, only the flag changes, and the next verdict
			// request carries it.
			waitForOpponentFinishDialog = DialogCreator.instance.CreateCountdownDialog(dialogMessage, 30, true, OnWaitForOpponentFinishDialogExpired);

			// start requesting verdict
			requestVerdictResponded = false;
			RequestVerdict();
		}
		else
		{
			// A play with matchToken 0 has no opponent, so no countdown is shown and the wait
			// counts as already expired.
			waitForOppoentFinishExpired = true;
			requestVerdictResponded = false;
			RequestVerdict();
		}
	}

	private void OnSubmitPlayFailure(ApiFailure failure, Dialog dialogReference)
	{
		ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, SubmitPlay, true);
	}
	
	// lasts 30 sec
	public void OnWaitForOpponentFinishDialogExpired()
	{
		// Read by the next verdict request; a verdict failure held back during the wait is handled
		// now.
		waitForOppoentFinishExpired = true;
		HandleFailureOnRequestVerdict();
	}
	
	
	/////////////////////////
	// Request match verdict
	/////////////////////////

	public void RequestVerdict()
	{
		// start loading
		RequestVerdictLoader loader = GetComponent<RequestVerdictLoader>();
		// The expiry flag tells the server whether to stop waiting for the opponent. Solo plays
		// send true from the first request.
		loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), GlobalVariables.play.id, waitForOppoentFinishExpired, new RequestVerdictLoader.SuccessListener(OnRequestVerdictSuccess), new RequestVerdictLoader.PendingListener(OnVerdictNotYetAvailable), new RequestVerdictLoader.FailureListener(OnRequestVerdictFailed));
		
		// try to request again after 3 sec
		Invoke("AutoRetryRequestVerdict", 3);
	}
	
	private void OnRequestVerdictSuccess(JSONNode verdictJson, JSONNode playerJson, JSONNode arenaTicketJson, JSONNode playerCollectionEventJson, JSONNode progressJson, List<JSONNode> playerItemJsons, List<JSONNode> missionJsons, List<JSONNode> profitSummaryJsons, bool showAddFriendButton, bool showAd, JSONNode recommendationJson)
	{
		// set submit play attempt finished
		requestVerdictResponded = true;
		
		// debug log
		SkyLogger.Log("OnRequestVerdictSuccess");
		
		// dismiss wait for opponent dialog if any
		if (waitForOpponentFinishDialog != null)
		{
			// Nulled after dismissing so a later success does not dismiss the same dialog twice.
			waitForOpponentFinishDialog.Dismiss();
			waitForOpponentFinishDialog = null;
		}
		
		// set global variable
		Verdict verdict = Verdict.CreateFromJson(verdictJson);
		SceneParameters.Result.verdict = verdict;
		SceneParameters.Result.showAddFriendButton = showAddFriendButton;
		SceneParameters.Result.showAd = showAd;
		// Stored for the menu scene, so it survives the switch to results.
		SceneParameters.Menu.pendingRecommendation = Recommendation.CreateFromJson(recommendationJson);
		
		GlobalVariables.player.ReadJson(playerJson);
		if (arenaTicketJson != null)
		{
			GlobalVariables.arenaTicket = ArenaTicket.CreateFromJson(arenaTicketJson);
		}
		else
		{
			GlobalVariables.arenaTicket = null;
		}
		if (playerCollectionEventJson != null)
		{
			GlobalVariables.playerCollectionEvent = PlayerCollectionEvent.CreateFromJson(playerCollectionEventJson);
		}
		else
		{
			GlobalVariables.playerCollectionEvent = null;
		}
		
		// replace progress
		PlayerSongProgress progress = PlayerSongProgress.CreateFromJson(progressJson);
		// Only this song's entry is replaced, keyed by its songId. Other songs keep their stored
		// progress.
		GlobalVariables.songProgresses[progress.songId] = progress;

		// replace player items
		Dictionary<int, PlayerItem> playerItems = new Dictionary<int, PlayerItem>();
		foreach (JSONNode playerItemJson in playerItemJsons)
		{
			PlayerItem playerItem = PlayerItem.CreateFromJson(playerItemJson);
			// Dictionary.Add throws if the server sends two items with the same itemId.
			playerItems.Add(playerItem.itemId, playerItem);
		}
		GlobalVariables.playerItems = playerItems;
		
		// replace missions
		List<Mission> missions = new List<Mission>();
		foreach (JSONNode missionJson in missionJsons)
		{
			Mission mission = Mission.CreateFromJson(missionJson);
			missions.Add(mission);
		}
		GlobalVariables.missions = missions;
		
		// profit summary
		List<ProfitSummary> profitSummaries = new List<ProfitSummary>();
		foreach (JSONNode profitSummaryJson in profitSummaryJsons)
		{
			ProfitSummary profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
			// Summaries that parse to null are left out of the result list.
			if (profitSummary != null)
			{
				profitSummaries.Add(profitSummary);
			}
		}
		SceneParameters.Result.profitSummaries = profitSummaries;

		// debug log
		SkyLogger.Log("RequestVerdict request away");
		
		// switch scene
		GameSceneUI.instance.RequestSwitchToResultScene();
	}
	
	private void AutoRetryRequestVerdict()
	{
		// retry if unanswered after 3 sec
		if (!requestVerdictResponded)
		{
			SkyLogger.Log("AutoRetryRequestVerdict");
			
			// Asks again while no verdict has come (a pending answer included); RequestVerdict
			// re-arms this check 3 seconds later.
			RequestVerdict();
		}
	}
	
	private void OnVerdictNotYetAvailable()
	{
	}
	
	private void OnRequestVerdictFailed(ApiFailure failure)
	{
		// mark play finished
		requestVerdictResponded = true;
		
		// handle error
		failureOnRequestVerdict = failure;
		HandleFailureOnRequestVerdict();
	}

	private void HandleFailureOnRequestVerdict()
	{
		// A verdict failure is only handed to the error handler once the wait has expired. Before
		// that, it is kept for OnWaitForOpponentFinishDialogExpired.
		if (waitForOppoentFinishExpired && failureOnRequestVerdict != null)
		{
			ApiFailureHelper.HandleApiFailure(failureOnRequestVerdict, RequestVerdict);
			// Cleared after handling so a stale failure is never reused.
			failureOnRequestVerdict = null;
		}
	}
}
