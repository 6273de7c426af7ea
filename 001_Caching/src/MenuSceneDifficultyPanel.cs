/*
 * Drives one song's difficulty-selection panel. Start reads the song's metadata and the player's
 * progress from GlobalVariables. For an unlocked song it shows the difficulty buttons, progression
 * bar and random-mode checkbox; otherwise it shows the unlock message and, where billing is
 * offered, a purchase button. Picking a difficulty first offers to download missing resources,
 * then checks stamina, and only then starts matchmaking. A purchase goes through BillingManager
 * and a claim request, and the profit summary dialog receives Start as its callback so the panel
 * can rebuild as unlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class MenuSceneDifficultyPanel : MenuScenePanel
{
  /// <summary>
  /// Must be set before Start runs, since Start looks up both metadata and progress with it.
  /// </summary>
  public int songId;
  private SongMetaData meta;
  /// <summary>
  /// Stays null when GlobalVariables has no progress entry for songId, and Start then takes the
  /// locked branch.
  /// </summary>
  private PlayerSongProgress progress;

  public MenuSceneDifficultyPanelPreviewDownloader previewDownloader;

  public UILabel songIdLabel;
  public UILabel descLabel;
  public UI2DSprite titleRenderer;
  public GameObject selectDiffCaptionObject;
  public GameObject firstButtonObject;
  public GameObject buttonPanelObject;

  public GameObject unlockPanelObject;
  public UILabel unlockMethodLabel;

  public MenuSceneDifficultyPanelProgressionBar progressionBar;
  public MenuSceneSelectedSongPanelStoryCheckbox randomModeCheckBox;

  public GameObject bookmarkOnIconObject;
  public Transform bookmarkViewTransform;

  public GameObject billingForSongButtonObject;
  public UILabel billingPriceLabel;

  public MenuSceneDifficultyPanelButton[] buttons;
  public Transform backButtonTransform;

  /// <summary>
  /// Holds the profits from the last successful claim until the loading dialog closes, when they
  /// are shown in the profit summary dialog.
  /// </summary>
  private List<ProfitSummary> _profitsOnClaimPurchasedSong;

  #region Start

  private void Start()
  {
    meta = GlobalVariables.GetSongMetaData(songId);
    previewDownloader.RequestStart(meta);

    // check progress
    GlobalVariables.songProgresses.TryGetValue(songId, out progress);

    // load song title
    LocalSpriteReader reader = GetComponent<LocalSpriteReader>();
    reader.listener = OnLargeNameImageLoaded;
    reader.shouldClearListener = true;
    reader.StartReading(meta.LargeNameImageFilename);

    songIdLabel.text = "#class=menu-scene-selsong-songid\n" + meta.id;

    descLabel.text = meta.description.Replace("#line#", "\n");

    // Layout uses a virtual screen 2048 units wide. With a bounded ratio of 16/9 the height is
    // 1152, so the back button lands at (974, 526), 50 units inside the top-right corner.
    int screenWidth = 2048;
    float screenHeight = screenWidth / ScreenSizeHelper.GetBoundedScreenRatio();

    backButtonTransform.localPosition = new Vector3(screenWidth / 2 - 50, screenHeight / 2 - 50, 0);
    // Anchors the bookmark view at the centre of the bottom edge.
    bookmarkViewTransform.localPosition = new Vector3(0, -screenHeight / 2, 0);

    // A song counts as unlocked only when a progress entry exists and its flag is set.
    if (progress != null && progress.unlocked)
    {
      SkyLogger.Log("Song progress found and unlocked");

      selectDiffCaptionObject.SetActive(true);
      buttonPanelObject.SetActive(true);
      ((Component)randomModeCheckBox).gameObject.SetActive(true);
      ((Component)progressionBar).gameObject.SetActive(true);
      unlockPanelObject.SetActive(false);

      // instantiate buttons
      InstantiateButtons();

      // Each button's array index becomes its difficulty, so the inspector order of buttons
      // defines the difficulty order.
      for (int i = 0; i < buttons.Length; i++)
      {
        buttons[i].difficulty = i;
        buttons[i].meta = meta;
        buttons[i].songProgress = progress;
      }

      progressionBar.requiredUnlockPointForExtreme = meta.requiredExtremeUnlockPoint;
      progressionBar.requiredUnlockPointForRandomMode = meta.requiredUnlockPointForRandomMode;
      progressionBar.currentUnlockPoint = progress.extremeUnlockPoint;
      // The next line hides the random-mode checkbox again unless the player's extreme unlock
      // points have reached the song's random-mode requirement.
      progressionBar.maxUnlockPoint = meta.MaxUnlockPoint;

      ((Component)randomModeCheckBox).gameObject.SetActive(progress.extremeUnlockPoint >= meta.requiredUnlockPointForRandomMode);

      bookmarkViewTransform.gameObject.SetActive(true);
    }
    else
    {
      SkyLogger.Log("Song progress missing or locked");

      selectDiffCaptionObject.SetActive(false);
      buttonPanelObject.SetActive(false);
      ((Component)randomModeCheckBox).gameObject.SetActive(false);
      ((Component)progressionBar).gameObject.SetActive(false);

      unlockPanelObject.SetActive(true);
      unlockMethodLabel.text = meta.unlockMessage.ToString();

      // The purchase button appears only when the song is sold and the store supports billing.
      if (meta.openForBilling && !BillingManager.instance.billingNotSupported)
      {
        billingForSongButtonObject.SetActive(true);
        billingPriceLabel.text = BillingManager.instance.GetProductPrice(meta.billingProductName);
      }
      else
      {
        billingForSongButtonObject.SetActive(false);
      }

      bookmarkViewTransform.gameObject.SetActive(false);
    }

    // Runs in both branches, so the bookmark icon always matches the stored state.
    bookmarkOnIconObject.SetActive(GlobalVariables.IsSongBookmarked(songId));
  }

  public void OnReady()
  {
    // The preview request already started in Start; the image is only revealed two seconds after
    // OnReady.
    Invoke("LoadPreviewImage", 2.0f);
  }

  private void OnLargeNameImageLoaded(Sprite sprite)
  {
    titleRenderer.sprite2D = sprite;
  }

  public void LoadPreviewImage()
  {
    previewDownloader.shouldShowImage = true;
  }

  public override void HandleBackButton()
  {
    SoundEffectPlayer.instance.PlayNegativeButtonSfx();

    GetComponent<Animator>().SetBool("dismiss", true);
  }

  private void OnDismissAnimationCompleted()
  {
    // Waits 0.1 s before notifying the casual UI set and destroying the panel.
    Invoke("OnDismissAnimationCompletedDelayed", 0.1f);
  }

  private void OnDismissAnimationCompletedDelayed()
  {
    MenuSceneUI.instance.casualUISet.OnSelectedSongPanelDismissed();
    Resources.UnloadUnusedAssets();

    Destroy(gameObject);
  }

  public void InstantiateButtons()
  {
    // Only the first four entries are wired back to this panel, so buttons must hold at least
    // four.
    for (int i = 0; i < 4; i++)
    {
      buttons[i].difficultyPanel = this;
    }
  }

  public void OnDifficultySelected(int difficulty)
  {
    SoundEffectPlayer.instance.PlayPositiveButtonSfx();

    List<FileDownloader.Task> tasks = new List<FileDownloader.Task>();
    tasks.AddRange(meta.GetIncompletedDownloadTasks());

    if (tasks.Count > 0)
    {
      // Converts bytes to whole megabytes for the prompt: 15,728,640 bytes gives 15, and 2.6 MB
      // rounds to 3.
      int required = Mathf.RoundToInt(FileDownloader.EvalauateTotalSizeInByte(tasks) / 1024.0f / 1024.0f);

      string title = string.Format(Localization.Get("download_resources_confirm"), required);

      // Returning here means matchmaking does not start; the player must pick a difficulty again
      // after downloading.
      DialogCreator.instance.CreateConfirmDialog(title, OnDownloadResourcesRequested, null);
      return;
    }

    // Stamina of zero or below opens the replenish dialog instead of matching.
    if (GlobalVariables.player.Stamina <= 0)
    {
      Recommendation recommendation = new Recommendation();
      recommendation.type = "stamina";
      recommendation.id = 0;
      recommendation.overrideDefaultTexts = false;

      DialogCreator.instance.CreateReplenishStaminaRecommendationDialog(recommendation, MenuScene.instance.ReplenishStamina, null);
      return;
    }

    MenuScenePhotonManager2.instance.StartMatchingForNormalCasual(songId, difficulty, randomModeCheckBox.isChecked);
  }
  #endregion

  #region Song Resource Download
  private void OnDownloadResourcesRequested()
  {
    // Stops menu music during the download; OnDownloadDialogDismissed lets it play again.
    MenuSceneMusicPlayer.instance.shouldStopMusic = true;
    DialogCreator.instance.CreateDownloadDialog(meta.GetIncompletedDownloadTasks(), OnDownloadDialogDismissed);
  }

  private void OnDownloadDialogDismissed()
  {
    MenuSceneMusicPlayer.instance.shouldStopMusic = false;
  }
  #endregion Song Resource Download

  #region Billing for song
  public void OnBillingForSongButtonPressed()
  {
    // ClaimPurchasedSong is passed as the purchase-success callback.
    BillingManager.instance.InitiatePurchase(meta.billingProductName, ClaimPurchasedSong, null);
  }

  public void ClaimPurchasedSong()
  {
    // This loading dialog travels through the loader to the success or failure handler, which
    // dismisses it.
    Dialog loadingDialog = DialogCreator.instance.CreateMinorLoadingDialog();
    ClaimPurchasedSongLoader loader = GetComponent<ClaimPurchasedSongLoader>();
    loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
        meta.id, OnClaimPurchasedSongSuccess, OnClaimPurchasedSongFailure, loadingDialog);
  }

  public void OnClaimPurchasedSongSuccess(
      JSONNode playerJson,
      List<JSONNode> songProgressJsons,
      List<JSONNode> profitSummaryJsons,
      Dialog dialogReference)
  {
    GlobalVariables.player.ReadJson(playerJson);

    // The whole progress dictionary is replaced rather than merged, and Add throws if the response
    // repeats a songId.
    Dictionary<int, PlayerSongProgress> progresses = new Dictionary<int, PlayerSongProgress>();
    foreach (JSONNode jsonSong in songProgressJsons)
    {
      PlayerSongProgress newProgress = PlayerSongProgress.CreateFromJson(jsonSong);
      progresses.Add(newProgress.songId, newProgress);
    }
    GlobalVariables.songProgresses = progresses;

    List<ProfitSummary> profits = new List<ProfitSummary>();
    foreach (JSONNode profit in profitSummaryJsons)
    {
      ProfitSummary summary = ProfitSummary.CreateFromJson(profit);
      profits.Add(summary);
    }

    _profitsOnClaimPurchasedSong = profits;

    MenuSceneUI.instance.OnPlayerUpdate();

    // The summary dialog and the progress refresh wait until the loading dialog has been
    // dismissed.
    dialogReference.dismissAction += OnClaimPurchasedSongDismissedOnSuccess;
    dialogReference.Dismiss();
  }

  public void OnClaimPurchasedSongDismissedOnSuccess()
  {
    // Start is given to the summary dialog as its callback so the panel can rebuild with the new
    // progress.
    DialogCreator.instance.CreateProfitSummaryDialog(_profitsOnClaimPurchasedSong, Start);

    // Assumes the claim response contained this song; otherwise the indexer throws.
    progress = GlobalVariables.songProgresses[meta.id];
    MenuSceneUI.instance.casualUISet.PopulateSongItems();
  }

  public void OnClaimPurchasedSongFailure(ApiFailure failure, Dialog dialogReference)
  {
    // ClaimPurchasedSong is handed over as the retry action.
    ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, ClaimPurchasedSong, true);
  }
  #endregion

  #region Bookmark
  public void ToggleBookmark()
  {
    bool bookmarked = GlobalVariables.IsSongBookmarked(songId);

    if (bookmarked)
    {
      GlobalVariables.SetSongBookmarked(songId, false);
      SoundEffectPlayer.instance.PlayNegativeButtonSfx();
    }
    else
    {
      GlobalVariables.SetSongBookmarked(songId, true);
      SoundEffectPlayer.instance.PlayPositiveButtonSfx();
    }

    MenuSceneCasualUISet uiSet = MenuSceneUI.instance.uiSetManager.casualUISet;

    // The song list is rebuilt only when the casual UI set exists and is active.
    if (uiSet != null && uiSet.isActiveAndEnabled)
    {
      uiSet.PopulateSongItems();
    }

    bookmarkOnIconObject.SetActive(GlobalVariables.IsSongBookmarked(songId));
  }
  #endregion
}
