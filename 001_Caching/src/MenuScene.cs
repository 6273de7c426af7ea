/*
 * Runs the menu scene. Awake sends the player back to the title scene when no player is loaded,
 * and otherwise sets the frame rate and orientation. Start opens the UI set chosen by
 * SceneParameters.Menu.state, sets the static instance, fills the name card and checks which arena
 * songs still need downloads. Calibration and tutorial exits wait for the exit mask, destroy the
 * scene and load the next scene one second later. Stamina replenishment stores each loader result
 * in a field until the loading dialog is dismissed, then shows it and clears the field.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class MenuScene : MonoBehaviour
{
    /// <summary>
    /// Overwritten in Start from SceneParameters.Menu.state.
    /// </summary>
    public MenuScene.State state;
	/// <summary>
	/// Assigned only in Start, after the chosen UI set has been opened.
	/// </summary>
	public static MenuScene instance;
    public MenuSceneGameStarter gameStarter;
    public UICard card;
    public MenuSceneArenaUISet arenaPanel;
    public UIButton nameCardButton;
    public ExitingMask exitMask;

    private List<string> filesToDownload;
    private int nextDownloadIndex;
    /// <summary>
    /// Set by EvaluateArenaFilesAvailability: true only if every arena-enabled song has all of its
    /// resources.
    /// </summary>
    public bool allArenaFilesAvailable;
    /// <summary>
    /// Download tasks for every arena song whose resources are incomplete. It is rebuilt on each
    /// evaluation.
    /// </summary>
    public List<FileDownloader.Task> remainingArenaFileTasks;
    public SceneDestroyer sceneDestroyer;
    /// <summary>
    /// The song whose incomplete download tasks OnDownloadResourcesRequested passes to the download
    /// dialog.
    /// </summary>
    private SongMetaData pendingSong;
    private Song.Difficulty pendingDifficulty;
    /// <summary>
    /// Zero means no recommendation. It is reset to zero after a successful replenish.
    /// </summary>
    private long recommendationIdForReplenishStamina;
    /// <summary>
    /// Holds the failure between the loader callback and the loading dialog's dismissal, then is
    /// cleared.
    /// </summary>
    private ApiFailure failureOnReplenishStamina;
    private List<ProfitSummary> profitSummariesOnReplenishStamina;

    public enum State
    {
        Mode,
        Casual,
        Arena,
    }

    void OnApplicationFocus(bool focusStatus)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
            DalberixAndroidHelper.EnterImmersiveFullscreenMode();
            DalberixAndroidHelper.StopMusicPlayer();
		}
	}

    void Awake()
    {
        // With no player there is nothing to show. The return skips the rest of the setup.
        if (GlobalVariables.player == null) {
            Application.LoadLevel("TitleScene");
            return;
        }
        Application.targetFrameRate = 45;

        Screen.autorotateToPortrait = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortraitUpsideDown = false;

        Time.fixedDeltaTime = 10f;
    }

    void Start()
    {
        AnalyticHelper.TrackStart(this);
        state = SceneParameters.Menu.state;
        switch (state)
        {
	        case State.Mode:
	            MenuSceneUI.instance.modeUISet.gameObject.SetActive(true);
	            break;
            case State.Casual:
	            MenuSceneUI.instance.casualUISet.gameObject.SetActive(true);
				break;
            case State.Arena:
                MenuSceneUI.instance.uiSetManager.OpenArenaUISet();
	            break;
        }
        instance = this;
        card.player = GlobalVariables.player;
        card.needUpdate = true;
        MenuSceneUI.instance.casualUISet.PopulateSongItems();
        EvaluateArenaFilesAvailability();
    }

    void Update()
    {
    }

    public void EvaluateArenaFilesAvailability()
    {
        // Resetting the flag and the list first keeps repeated calls from piling up tasks from
        // earlier checks.
        allArenaFilesAvailable = true;
        remainingArenaFileTasks.Clear();
        foreach (SongMetaData songMetaData in GlobalVariables.SongMetaDatas)
        {
            // Songs not open for arena are ignored even if their resources are missing.
            if (!songMetaData.openForArena)
                continue;
            if (!songMetaData.IsAllResourcesAvailable()) {
                allArenaFilesAvailable = false;
                remainingArenaFileTasks.AddRange(songMetaData.GetIncompletedDownloadTasks());
            }
        }
    }

    public void StartCalibration()
    {
        exitMask.listener += OnExitMaskReadyForCalibrationScene;
        exitMask.gameObject.SetActive(true);
    }

    private void OnExitMaskReadyForCalibrationScene()
    {
        MenuSceneUI.instance.panelManager.DestroySettingsPanel();
        sceneDestroyer.DestroyScene();
        // Invoke looks the method up by name string, so renaming EnterCalibrationScene breaks this
        // delayed load.
        Invoke("EnterCalibrationScene", 1);
    }

    private void EnterCalibrationScene()
    {
        Application.LoadLevel("CalibrationScene");
    }

    public void StartTutorial()
    {
        exitMask.listener += OnExitMaskReadyForTutorialScene;
        exitMask.gameObject.SetActive(true);
    }

    private void OnExitMaskReadyForTutorialScene()
    {
        MenuSceneUI.instance.panelManager.DestroySettingsPanel();
        sceneDestroyer.DestroyScene();
        // Loads and parses the tutorial song at Easy difficulty into SceneParameters.Game.song
        // before the one-second delay, so it is ready when TutorialScene loads.
        TextAsset songJsonFile = Resources.Load("TutorialSong~", typeof(TextAsset)) as TextAsset;
        JSONNode jsonNode = JSON.Parse(songJsonFile.text);
        SceneParameters.Game.song = Song.CreateFromJSON(jsonNode, Song.Difficulty.Easy);
        Invoke("EnterTutorialScene", 1);
    }

    private void EnterTutorialScene()
    {
        Application.LoadLevel("TutorialScene");
    }

    private void OnDownloadResourcesRequested()
    {
        // Music stays stopped while the download dialog is open. OnDownloadResourcesCompleted
        // turns it back on.
        MenuSceneMusicPlayer.instance.shouldStopMusic = true;
        List<FileDownloader.Task> tasks = pendingSong.GetIncompletedDownloadTasks();
        DialogCreator.instance.CreateDownloadDialog(tasks, OnDownloadResourcesCompleted);
    }

    private void OnDownloadResourcesCompleted()
    {
        MenuSceneMusicPlayer.instance.shouldStopMusic = false;
    }

    public void DisableBottomUIClicking()
    {
        // Disabling the colliders makes these buttons ignore taps. EnableBottomUIClicking turns
        // the same four back on.
        MenuSceneUI.instance.backButton.GetComponent<Collider>().enabled = false;
        MenuSceneUI.instance.shopButton.GetComponent<Collider>().enabled = false;
        MenuSceneUI.instance.settingsButton.GetComponent<Collider>().enabled = false;
        nameCardButton.GetComponent<Collider>().enabled = false;
    }

    public void EnableBottomUIClicking()
    {
        MenuSceneUI.instance.backButton.GetComponent<Collider>().enabled = true;
        MenuSceneUI.instance.shopButton.GetComponent<Collider>().enabled = true;
        MenuSceneUI.instance.settingsButton.GetComponent<Collider>().enabled = true;
        nameCardButton.GetComponent<Collider>().enabled = true;
    }

    public void SubmitEditCard(Player player)
    {
        MenuSceneEditCardLoader editor = GetComponent<MenuSceneEditCardLoader>();
        // Sends the edited name and template IDs together with the stored player ID and access
        // token.
        editor.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), player.name, player.cardAvatarTemplateId,
            player.cardHeadgearTemplateId, player.cardBackgroundTemplateId,
            OnCardEditSuccess, OnCardEditFailure);
    }

    private void OnCardEditSuccess(JSONNode playerJson)
    {
        // The server's player JSON replaces the local player. needUpdate makes the card redraw.
        GlobalVariables.player.ReadJson(playerJson);
        card.player = GlobalVariables.player;
        card.needUpdate = true;
    }

    private void OnCardEditFailure()
    {
    }

    public void Logout()
    {
        // Clears the stored ID and token and drops the player. Loading this scene again would then
        // bounce straight back to the title.
        GlobalVariables.SetPlayerId(0);
        GlobalVariables.SetAccessToken(string.Empty);
        if(GlobalVariables.player != null)
        {
            GlobalVariables.player = null;
        }
        Application.LoadLevel("TitleScene");
    }

    private void ReplenishStamina()
    {
        // Used as the retry callback in HandleFailureOnReplenishStamina, so a retry is sent with
        // recommendation ID 0.
        this.ReplenishStamina(null);
    }

    public void ReplenishStamina(Recommendation recom)
    {
        // A null recommendation is sent as ID 0.
        recommendationIdForReplenishStamina = recom == null ? 0 : recom.id;
        // The loader hands this dialog back to both callbacks, so they can dismiss it.
        Dialog loadingDialog = DialogCreator.instance.CreateMinorLoadingDialog();
        ReplenishStaminaLoader loader = GetComponent<ReplenishStaminaLoader>();
        loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), recommendationIdForReplenishStamina
            , OnReplenishStaminaSuccess, OnReplenishStaminaFailure, loadingDialog);
    }

    private void OnReplenishStaminaSuccess(JSONNode playerJson, List<JSONNode> profitSummaryJsons, Dialog dialogReference)
    {
        GlobalVariables.player.ReadJson(playerJson);
        List<ProfitSummary> profitSummaries = new List<ProfitSummary>();
        foreach(JSONNode json in profitSummaryJsons)
        {
            ProfitSummary summary = ProfitSummary.CreateFromJson(json);
            // Summaries that CreateFromJson returns as null are skipped rather than shown.
            if(summary != null)
            {
                profitSummaries.Add(summary);
            }
        }
        profitSummariesOnReplenishStamina = profitSummaries;
        this.recommendationIdForReplenishStamina = 0;
        // The rewards appear only after the loading dialog has finished dismissing.
        dialogReference.dismissAction += this.DisplayRewards;
        dialogReference.Dismiss();
    }

    private void DisplayRewards()
    {
        // Refreshes the UI from the updated player before the profit summary dialog opens.
        MenuSceneUI.instance.OnPlayerUpdate();
        DialogCreator.instance.CreateProfitSummaryDialog(this.profitSummariesOnReplenishStamina, null);
        profitSummariesOnReplenishStamina = null;
    }

    private void OnReplenishStaminaFailure(ApiFailure failure, Dialog dialogReference)
    {
        failureOnReplenishStamina = failure;
        // The failure is handled only once the loading dialog is gone, so the two dialogs never
        // overlap.
        dialogReference.dismissAction += this.HandleFailureOnReplenishStamina;
        dialogReference.Dismiss();
    }

    private void HandleFailureOnReplenishStamina()
    {
        ApiFailureHelper.HandleApiFailure(failureOnReplenishStamina, ReplenishStamina);
        failureOnReplenishStamina = null;
    }
}
