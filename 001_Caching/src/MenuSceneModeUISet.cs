/*
 * Drives the mode-select panel. The casual button switches straight to casual mode, while the
 * arena button asks the server to enter the arena behind a loading dialog. On success the player,
 * arena week, ticket, mails and profit summaries are stored, and the arena banner is downloaded if
 * it is missing. A profit summary dialog then appears, and only after it closes does the panel
 * close in arena mode. The acceptClick flag blocks repeated presses until a path ends or the panel
 * is enabled again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuSceneModeUISet : MenuSceneUISet {

  public bool acceptClick;

  public GameObject casualPanelObject;
  public GameObject arenaPanelObject;

  /// <summary>
  /// Holds the summaries between the server reply and EnterArena, which hands them to the summary
  /// dialog and then clears the field.
  /// </summary>
  private List<ProfitSummary> profitSummariesOnEnterArenaSuccess = null;

  void Start() {
    UpdateData();
  }

  void OnEnable() {
    acceptClick = true;
    UpdateData();
  }

  void UpdateData() {
  }

  public void OnCasualButtonPressed() {
    if (!acceptClick) return;
    acceptClick = false;
    MenuSceneUI.instance.backButton.isEnabled = false;
    SoundEffectPlayer.instance.PlayPositiveButtonSfx();
    MenuScene.instance.state = MenuScene.State.Casual;
    SceneParameters.Menu.isArenaMode = false;
    GetComponent<Animator>().SetBool("is_open", false);
  }

  public void OnArenaButtonPressed() {
    if (!acceptClick) return;
    acceptClick = false;
    SoundEffectPlayer.instance.PlayPositiveButtonSfx();
    if (GlobalVariables.config.arenaOpen) {
      RequestEnterArena();
    } else {
      DialogCreator.instance.CreateOkDialog(
          Localization.Get("mode_select_arena_closed_dialog_message"), delegate() {
        // Turns the buttons back on only after the player closes the dialog.
        acceptClick = true;
      });
    }
  }

  public void OnReadyForContentPanel() {
    Invoke("OnReadyForContentPanelDelayed", 0.05f);
  }

  public void OnReadyForContentPanelDelayed() {
    // isArenaMode was set either by the casual handler or by the callback of EnterArena's dialog
    // before the panel closed.
    if (SceneParameters.Menu.isArenaMode) {
      MenuSceneUI.instance.uiSetManager.OpenArenaUISet();
    } else {
      casualPanelObject.SetActive(true);
    }
  }

  public void RequestEnterArena() {
    MinorLoadingDialog minorLoadingDialog = DialogCreator.instance.CreateMinorLoadingDialog();
    GetComponent<EnterArenaLoader>().StartLoading(
        GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
        OnEnterArenaSuccess, OnEnterArenaFailure, minorLoadingDialog);
  }

  private void OnEnterArenaSuccess(
      SimpleJSON.JSONNode playerJson, SimpleJSON.JSONNode currentArenaWeekJson,
      SimpleJSON.JSONNode arenaTicketJson, List<SimpleJSON.JSONNode> mailJsons,
      List<SimpleJSON.JSONNode> profitSummaryJsons, Dialog dialogReference) {
    GlobalVariables.player.ReadJson(playerJson);
    GlobalVariables.currentArenaWeek = ArenaWeek.CreateFromJson(currentArenaWeekJson);
    GlobalVariables.arenaTicket = ArenaTicket.CreateFromJson(arenaTicketJson);
    var mails = new List<Mail>();
    foreach (var mailJson in mailJsons) {
      var mail = Mail.CreateFromJson(mailJson);
      mails.Add(mail);
    }
    GlobalVariables.mails = mails;
    var profitSummaries = new List<ProfitSummary>();
    foreach (var profitSummaryJson in profitSummaryJsons) {
      var profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
      // Entries that CreateFromJson returns as null are dropped.
      if (profitSummary != null) {
        profitSummaries.Add(profitSummary);
      }
    }
    profitSummariesOnEnterArenaSuccess = profitSummaries;
    MenuSceneArenaUISet2.needVerifyTicket = false;
    MenuSceneUI.instance.uiSetManager.PrepareArenaUISet();

    // The handler is attached before Dismiss so that it is in place when the loading dialog
    // closes.
    dialogReference.dismissAction += OnDialogDismissedForEnterArenaSuccess;
    dialogReference.Dismiss();
  }

  private void OnDialogDismissedForEnterArenaSuccess() {
    // The download dialog calls this method again as its callback, so the check repeats until the
    // banner art reports available and only then enters the arena.
    if (GlobalVariables.currentArenaWeek.bannerArt.available) {
      EnterArena();
      return;
    }

    var assets = new List<FileDownloader.Task>();

    assets.Add(new FileDownloader.Task(GlobalVariables.currentArenaWeek.bannerArt));

    DialogCreator.instance.CreateDownloadDialog(
        assets, OnDialogDismissedForEnterArenaSuccess);
  }

  private void EnterArena() {
    DialogCreator.instance.CreateProfitSummaryDialog(
        profitSummariesOnEnterArenaSuccess, delegate() {
      MenuScene.instance.state = MenuScene.State.Arena;
      SceneParameters.Menu.isArenaMode = true;
      GetComponent<Animator>().SetBool("is_open", false);
      MenuSceneUI.instance.backButton.isEnabled = false;
    });
    // Cleared right after the list is handed over, so nothing from this reply carries into a later
    // entry.
    profitSummariesOnEnterArenaSuccess = null;
  }

  private void OnEnterArenaFailure(ApiFailure failure, Dialog dialogReference) {
    // The failure helper gets RequestEnterArena as its retry action, and acceptClick is reset so
    // the buttons work again.
    ApiFailureHelper.HandleApiFailureAfterDialogDismissed(
        dialogReference, failure, RequestEnterArena, true);
    acceptClick = true;
  }
}
