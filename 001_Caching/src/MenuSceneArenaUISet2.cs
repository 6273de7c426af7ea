/*
 * Drives the arena panel for the current week: it shows the week's banner, texts, ticket price,
 * health bar, win progress and prize song cover, and turns button presses into server requests to
 * buy, verify, claim or extend an arena ticket. Each request opens a minor loading dialog and
 * hands it to a loader component. The success or failure callback updates GlobalVariables, then
 * hooks the next step onto the dialog's dismissAction and dismisses it, so screen refreshes and
 * follow-up dialogs appear only after the loading dialog closes. The panel slides in and out
 * through animator.targetPositionProgress, and after its exit animation it reports to MenuSceneUI
 * and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuSceneArenaUISet2 : MenuSceneUISet
{
  /// <summary>
  /// When true, Play first sends the ticket's win and life to the server for checking before
  /// matching starts; when false, matching starts at once.
  /// </summary>
  public static bool needVerifyTicket;

  public ChildrenAlphaChanger alphaChanger;

  public MenuSceneArenaUISet2Animator animator;

  public UI2DSprite bannerRenderer;
  public UILabel weekNameLabel;
  public UILabel weekDescLabel;

  public UI2DSprite coverRenderer;

  public MenuSceneArenaUISet2ProgressBar progressBar;

  public UI2DSprite lifeBarFillingRenderer;
  public UILabel healthLabel;
  public UILabel ticketPriceLabel;

  /// <summary>
  /// Holds the verify failure from the loader callback until the loading dialog has closed, and is
  /// cleared once handled.
  /// </summary>
  private ApiFailure failureOnVerifyArenaTicket;

  /// <summary>
  /// Win count taken before the claim request, because a successful claim replaces
  /// GlobalVariables.arenaTicket with the server's copy.
  /// </summary>
  private int winOnClaimArenaReward;
  /// <summary>
  /// Rewards from the last claim, kept for the award panel that opens after the loading dialog
  /// closes.
  /// </summary>
  private List<ProfitSummary> profitsOnClaimArenaReward;

  /// <summary>
  /// Rewards from the last extension, kept until the loading dialog closes and then cleared once
  /// passed to the profit summary dialog.
  /// </summary>
  private List<ProfitSummary> profitsOnExtend;
  private ApiFailure failureOnExtend;

  private void Start()
  {
    // The listener is attached before reading starts so the banner sprite has a receiver whenever
    // the reader delivers it.
    GetComponent<LocalSpriteReader>().listener += OnBannerRead;
    GetComponent<LocalSpriteReader>().StartReading(GlobalVariables.currentArenaWeek.bannerArt.filename);

    weekNameLabel.text = GlobalVariables.currentArenaWeek.name.ToString();
    weekDescLabel.text = GlobalVariables.currentArenaWeek.description.ToString();
    ticketPriceLabel.text = "" + GlobalVariables.currentArenaWeek.ticketPrice;
  }

  private void Update()
  {
  }

  private void OnEnable()
  {
    // Refreshes the ticket display without animation so the panel opens already showing the
    // current ticket state; a target position of 1 starts the slide-in.
    UpdateTicketInfo(false);

    animator.targetPositionProgress = 1f;
  }

  public void OnLanguageChanged()
  {
    UpdateTicketInfo(false);
  }

  public void OnInAnimationStarted()
  {

  }

  public void OnInAnimationCompleted()
  {
    MenuSceneUI.instance.OnArenaUISetReady();
  }

  public void Dismiss()
  {
    animator.targetPositionProgress = 0f;
  }

  public void OnDismissAnimationCompleted()
  {
    // Invoke calls by method name, so this string must stay equal to the overridden method's name;
    // the call runs 0.1 seconds later.
    Invoke("OnDismissAnimationCompletedDelayed", 0.1f);
  }

  protected override void OnDismissAnimationCompletedDelayed()
  {
    base.OnDismissAnimationCompletedDelayed();

    MenuSceneUI.instance.OnArenaUISetDismissed();

    // Destroys the whole panel object; a new instance is needed to show the arena again.
    Destroy(gameObject);
  }

  private void OnBannerRead(Sprite sprite)
  {
    bannerRenderer.sprite2D = sprite;
  }

  /// <summary>
  /// With animate false the ticket bar snaps to its target; with true the animator is left to move
  /// ticketProgress toward it.
  /// </summary>
  public void UpdateTicketInfo(bool animate)
  {
    ArenaTicket arenaTicket = GlobalVariables.arenaTicket;

    // The target is 1 while a ticket exists and 0 without one.
    animator.targetTicketProgress = arenaTicket == null ? 0 : 1;

    if (!animate)
    {
      animator.ticketProgress = animator.targetTicketProgress;
    }

    if (arenaTicket != null)
    {
      healthLabel.text = string.Format(Localization.Get("Arena_HealthLabel"), arenaTicket.life, arenaTicket.maxLife);
      // Multiplying by 1f makes this float division: life 2 and maxLife 5 give 0.4, where integer
      // division would give 0.
      lifeBarFillingRenderer.fillAmount = arenaTicket.life * 1f / arenaTicket.maxLife;
      progressBar.week = arenaTicket.week;
      progressBar.currentWin = arenaTicket.win;
      // Tells the progress bar to redraw with the week and win count set above.
      progressBar.needUpdate = true;

      SongCoverCache.Request(arenaTicket.week.prizeSongId, coverRenderer);
    }
    else
    {
      // Without a ticket the cover and texts come from the current arena week, so after a claim
      // clears the ticket the panel falls back to that week's content.
      SongCoverCache.Request(GlobalVariables.currentArenaWeek.prizeSongId, coverRenderer);

      weekNameLabel.text = GlobalVariables.currentArenaWeek.name.ToString();
      weekDescLabel.text = GlobalVariables.currentArenaWeek.description.ToString();
    }
  }

  public void OnDemoTrackButtonPressed()
  {
    MenuSceneMusicPlayer.instance.PlayOnce(GlobalVariables.GetSongMetaData(GlobalVariables.currentArenaWeek.prizeSongId).DemoAudioFilename);

    SoundEffectPlayer.instance.PlayPositiveButtonSfx();

    SkyLogger.Log("" + GlobalVariables.currentArenaWeek.prizeSongId);
  }

  /// <summary>
  /// Ignored while any menu panel is open. Without a ticket it offers a purchase; with one it
  /// claims a finished ticket, asks for missing downloads, offers an extension when life is 0 or
  /// less, and otherwise verifies or goes straight to matching.
  /// </summary>
  public void OnBuyOrPlayButtonPressed()
  {
    if (MenuSceneUI.instance.IsAnyPanelActive())
    {
      return;
    }

    if (GlobalVariables.arenaTicket == null)
    {
      SoundEffectPlayer.instance.PlayPositiveButtonSfx();

      // The first action pays ticketPrice as the first Cost amount through the server; the second
      // buys through store billing and refreshes the panel with animation when that purchase
      // completes.
      DialogCreator.instance.CreatePurchaseArenaTicketDialog(GlobalVariables.currentArenaWeek, () =>
      {
        PurchaseTicket
        (
          new Cost(GlobalVariables.currentArenaWeek.ticketPrice, 0, 0)
        );
      }, () =>
      {
        if (BillingManager.instance.billingNotSupported)
        {
          DialogCreator.instance.CreateOkDialog(Localization.Get("Shared_FailureToConnectStore"));

          return;
        }

        BillingManager.instance.InitiatePurchase("com.dorrinor.singandroid.magic.beats.tickets", () =>
        {
          UpdateTicketInfo(true);
          MenuSceneUI.instance.OnPlayerUpdate();
        });
      });
    }
    else
    {
      SoundEffectPlayer.instance.PlayPositiveButtonSfx();

      if (GlobalVariables.arenaTicket.IsFinished())
      {
        ClaimArenaReward();
      }
      else if (CheckArenaResources())
      {
        if (GlobalVariables.arenaTicket.life <= 0)
        {
          OnExtendButtonPressed();
        }
        else if (needVerifyTicket)
        {
          VerifyArenaTicket();
        }
        else
        {
          OnVerifyArenaTicketLoadingDialogDismissedOnSuccess();
        }
      }
    }
  }

  public void OnCheckRewardButtonPressed()
  {
    DialogCreator.instance.CreateArenaRewardInfoDialog(GlobalVariables.currentArenaWeek, null);
  }

  public void OnClaimButtonPressed()
  {
    ArenaTicket arenaTicket = GlobalVariables.arenaTicket;
    if (arenaTicket == null)
    {
      return;
    }

    SoundEffectPlayer.instance.PlayPositiveButtonSfx();

    // A run that is over (life used up, or win at or above maxWin) is claimed at once; otherwise
    // the player must confirm a warning that shows the current win count, for example 3 wins of
    // 12.
    if (arenaTicket.life <= 0 || arenaTicket.win >= arenaTicket.maxWin)
    {
      ClaimArenaReward();
    }
    else
    {
      string description = string.Format(Localization.Get("Arena_ClaimRewardWarning"), GlobalVariables.arenaTicket.win);

      DialogCreator.instance.CreateConfirmDialog(description, ClaimArenaReward);
    }
  }

  public void OnExtendButtonPressed()
  {
    if (GlobalVariables.arenaTicket == null)
    {
      return;
    }

    // The dialog text shows the week's extendLife and charges extendCost; confirming calls
    // ExtendTicket(Cost).
    DialogCreator.instance.CreateCostDialog2(string.Format(Localization.Get("Arena_PurchaseExtendLifeDescription"), GlobalVariables.arenaTicket.week.extendLife), new Cost[] { new Cost(GlobalVariables.arenaTicket.week.extendCost, 0, 0) }, ExtendTicket);
  }

  /// <summary>
  /// Fits the dialog's Cost callback to the request, which reads player id and access token from
  /// GlobalVariables.
  /// </summary>
  private void PurchaseTicket(Cost cost)
  {
    PurchaseTicket();
  }

  private void PurchaseTicket()
  {
    Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();

    GetComponent<MenuScenePurchaseArenaTicketLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), OnPurchaseTicketSuccess, OnPurchaseTicketFailed, dialog);
  }

  private void OnPurchaseTicketSuccess(SimpleJSON.JSONNode playerJson, SimpleJSON.JSONNode ticketJson, Dialog dialogReference)
  {
    GlobalVariables.player.ReadJson(playerJson);
    GlobalVariables.arenaTicket = ArenaTicket.CreateFromJson(ticketJson);

    // The panel refresh waits for the loading dialog to close, through its dismissAction.
    dialogReference.dismissAction += OnPurchaseTicketLoadingDialogDismissed;
    dialogReference.Dismiss();
  }

  private void OnPurchaseTicketLoadingDialogDismissed()
  {
    UpdateTicketInfo(true);

    MenuSceneUI.instance.OnPlayerUpdate();
  }

  private void OnPurchaseTicketFailed(ApiFailure failure, Dialog dialogReference)
  {
    ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, () =>
    {
      // The retry action sends the same purchase request again.
      PurchaseTicket();
    }, true);
  }

  private void VerifyArenaTicket()
  {
    Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();

    ArenaTicket arenaTicket = GlobalVariables.arenaTicket;

    // Sends the ticket id together with the locally held win and life values.
    GetComponent<VerifyArenaTicketLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), arenaTicket.id, arenaTicket.win, arenaTicket.life, OnVerifyArenaTicketSuccess, OnVerifyArenaTicketFailure, dialog);
  }

  private void OnVerifyArenaTicketSuccess(Dialog dialogReference)
  {
    dialogReference.dismissAction += OnVerifyArenaTicketLoadingDialogDismissedOnSuccess;
    dialogReference.Dismiss();
  }

  private void OnVerifyArenaTicketLoadingDialogDismissedOnSuccess()
  {
    // Arena matchmaking starts only after the ticket is accepted, or directly when no check is
    // needed.
    MenuScenePhotonManager2.instance.StartMatchingForArena();
  }

  private void OnVerifyArenaTicketFailure(ApiFailure failure, Dialog dialogReference)
  {
    failureOnVerifyArenaTicket = failure;

    dialogReference.dismissAction += HandleFailureOnVerifyArenaTicket;
    dialogReference.Dismiss();
  }

  private void HandleFailureOnVerifyArenaTicket()
  {
    // No retry action is given here, unlike the extend failure path.
    ApiFailureHelper.HandleApiFailure(failureOnVerifyArenaTicket, null);
    failureOnVerifyArenaTicket = null;
  }

  public void ClaimArenaReward()
  {
    winOnClaimArenaReward = GlobalVariables.arenaTicket.win;
    Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();

    GetComponent<MenuSceneClaimArenaRewardLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), GlobalVariables.arenaTicket.id, OnClaimArenaRewardSuccess, OnClaimArenaRewardFailed, dialog);
  }

  private void OnClaimArenaRewardSuccess(SimpleJSON.JSONNode playerJson, SimpleJSON.JSONNode arenaTicketJson, List<SimpleJSON.JSONNode> songProgressJsons, List<SimpleJSON.JSONNode> playerItemJsons, List<SimpleJSON.JSONNode> profitSummaryJsons, Dialog dialogReference)
  {
    GlobalVariables.player.ReadJson(playerJson);
    GlobalVariables.arenaTicket = ArenaTicket.CreateFromJson(arenaTicketJson);

    // Song Progresses
    Dictionary<int, PlayerSongProgress> newSongProgresses = new Dictionary<int, PlayerSongProgress>();
    foreach (SimpleJSON.JSONNode songProgressJson in songProgressJsons)
    {
      PlayerSongProgress songProgress = PlayerSongProgress.CreateFromJson(songProgressJson);
      newSongProgresses.Add(songProgress.songId, songProgress);
    }
    GlobalVariables.songProgresses = newSongProgresses;

    // Player Items
    Dictionary<int, PlayerItem> newPlayerItems = new Dictionary<int, PlayerItem>();
    foreach (SimpleJSON.JSONNode playerItemJson in playerItemJsons)
    {
      PlayerItem playerItem = PlayerItem.CreateFromJson(playerItemJson);
      newPlayerItems.Add(playerItem.itemId, playerItem);
    }
    GlobalVariables.playerItems = newPlayerItems;

    // Profit Summaries
    List<ProfitSummary> newProfitSummaries = new List<ProfitSummary>();
    foreach (SimpleJSON.JSONNode profitSummaryJson in profitSummaryJsons)
    {
      ProfitSummary profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
      newProfitSummaries.Add(profitSummary);
    }
    profitsOnClaimArenaReward = newProfitSummaries;

    dialogReference.dismissAction += OnClaimRewardLoadingDialogDismissedOnSuccess;
    dialogReference.Dismiss();
  }

  private void OnClaimRewardLoadingDialogDismissedOnSuccess()
  {
    // With rewards, the award panel shows the win count captured before the claim, and the refresh
    // follows 2 seconds later by name; without rewards the refresh runs now.
    if (profitsOnClaimArenaReward.Count > 0)
    {
      MenuSceneUI.instance.arenaAwardPanel.winCount = winOnClaimArenaReward;
      MenuSceneUI.instance.arenaAwardPanel.profits = profitsOnClaimArenaReward;
      MenuSceneUI.instance.arenaAwardPanel.gameObject.SetActive(true);

      Invoke("OnClaimRewardProfitSummaryDialogDismissedOnSuccess", 2);
    }
    else
    {
      OnClaimRewardProfitSummaryDialogDismissedOnSuccess();
    }
  }

  private void OnClaimRewardProfitSummaryDialogDismissedOnSuccess()
  {
    MenuSceneUI.instance.OnPlayerUpdate();

    // Animated so the ticket bar visibly moves to its new state after the claim.
    UpdateTicketInfo(true);
  }

  private void OnClaimArenaRewardFailed(ApiFailure failure, Dialog dialogReference)
  {
    ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, () =>
    {
      // The retry action re-runs the claim, capturing the win count again.
      ClaimArenaReward();
    }, true);
  }

  public void ExtendTicket(Cost cost)
  {
    ExtendTicket();
  }

  public void ExtendTicket()
  {
    Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
    // Assumes a ticket exists; OnExtendButtonPressed returns early without one.
    GetComponent<ExtendArenaTicketLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), GlobalVariables.arenaTicket.id, OnExtendSuccess, OnExtendFailed, dialog);
  }

  private void OnExtendSuccess(SimpleJSON.JSONNode playerJson, SimpleJSON.JSONNode arenaTicketJson, List<SimpleJSON.JSONNode> profitSummaryJsons, SimpleJSON.JSONNode recommendationJson, Dialog dialogReference)
  {
    GlobalVariables.player.ReadJson(playerJson);

    GlobalVariables.arenaTicket = ArenaTicket.CreateFromJson(arenaTicketJson);

    List<ProfitSummary> newProfitSummaries = new List<ProfitSummary>();
    foreach (SimpleJSON.JSONNode profitSummaryJson in profitSummaryJsons)
    {
      ProfitSummary profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
      newProfitSummaries.Add(profitSummary);
    }
    profitsOnExtend = newProfitSummaries;

    dialogReference.dismissAction += OnExtendLoadingDialogDismissedOnSuccess;
    dialogReference.Dismiss();
  }

  private void OnExtendLoadingDialogDismissedOnSuccess()
  {
    DialogCreator.instance.CreateProfitSummaryDialog(profitsOnExtend, OnExtendProfitSummaryDialogDismissedOnSuccess);
    profitsOnExtend = null;
  }

  private void OnExtendProfitSummaryDialogDismissedOnSuccess()
  {
    MenuSceneUI.instance.OnPlayerUpdate();

    // Refreshes without animation, unlike the purchase and claim paths.
    UpdateTicketInfo(false);
  }

  private void OnExtendFailed(ApiFailure failure, Dialog dialogReference)
  {
    failureOnExtend = failure;

    dialogReference.dismissAction += HandleFailureOnExtend;
    dialogReference.Dismiss();
  }

  private void HandleFailureOnExtend()
  {
    // ExtendTicket is passed as the retry action for this failure.
    ApiFailureHelper.HandleApiFailure(failureOnExtend, ExtendTicket);
    failureOnExtend = null;
  }

  /// <summary>
  /// Returns false and asks to download when some arena files are missing, so the caller stops and
  /// the player must press Play again. The size is shown in rounded megabytes, for example 52428800
  /// bytes / 1024 / 1024 = 50.
  /// </summary>
  private bool CheckArenaResources()
  {
    if (!MenuScene.instance.allArenaFilesAvailable)
    {
      int mb = Mathf.RoundToInt(FileDownloader.EvalauateTotalSizeInByte(MenuScene.instance.remainingArenaFileTasks) / 1024f / 1024f);

      DialogCreator.instance.CreateConfirmDialog(string.Format(Localization.Get("BeatsDownload_DownloadDescription"), mb), () =>
      {
        List<FileDownloader.Task> tasks = new List<FileDownloader.Task>();
        // Collects unfinished download tasks only from songs open for arena that lack some
        // resources.
        foreach (SongMetaData songMetaData in GlobalVariables.SongMetaDatas)
        {
          if (!songMetaData.openForArena)
          {
            continue;
          }

          if (songMetaData.IsAllResourcesAvailable())
          {
            continue;
          }

          tasks.AddRange(songMetaData.GetIncompletedDownloadTasks());
        }
        // Once the download finishes, MenuScene checks arena file availability again.
        DialogCreator.instance.CreateDownloadDialog(tasks, MenuScene.instance.EvaluateArenaFilesAvailability);
      });

      return false;
    }

    return true;
  }
}
