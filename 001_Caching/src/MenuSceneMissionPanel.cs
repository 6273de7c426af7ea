/*
 * Shows the player's missions in a fixed row of buttons and marks them all read each time the
 * panel is enabled. Pressing a filled button opens a mission dialog. Abandoning a mission goes
 * through a confirmation and then a loader request. On success, the global mission list is
 * replaced and the buttons are redrawn after the loading dialog closes. On failure, the error is
 * handed to a helper with a retry that resends the same mission. Drawing a mission follows the
 * same request pattern without a mission id. Dismissing the panel plays an animation and then
 * destroys it.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class MenuSceneMissionPanel : MenuScenePanel {

    /// <summary>
    /// Fixed slots. Missions beyond the button count are not shown, and extra buttons show as
    /// empty.
    /// </summary>
    public MenuSceneMissionPanelButton[] buttons;
    public GameObject emptyViewObject;

    /// <summary>
    /// Holds the chosen mission between the confirm dialog and its accept callback.
    /// </summary>
    Mission missionPendingForAbandance;
    /// <summary>
    /// Kept for the whole request so RetryAbandonMission can resend it; cleared on success.
    /// </summary>
    Mission missionToAbandon;

    ApiFailure failureOnAbandonMission;
    ApiFailure failureOnDrawMission;

    void Start() {
        UpdateButtons();
    }

    /// <summary>
    /// With 3 buttons and 2 missions, buttons 0 and 1 get missions and button 2 gets null, so it
    /// shows its empty state. Setting needUpdate defers drawing to each button's own Update.
    /// </summary>
    void UpdateButtons() {
        for (int i = 0; i < buttons.Length; i++) {
            // Reassigned on every pass so presses always route back to this panel.
            buttons[i].panel = this;
            if (GlobalVariables.missions.Count > i) {
                buttons[i].mission = GlobalVariables.missions[i];
            } else {
                buttons[i].mission = null;
            }
            buttons[i].needUpdate = true;
        }
    }

    void OnEnable() {
        // Marks missions read before the player UI refresh so that the refresh sees no unread
        // missions.
        GlobalVariables.SetAllMissionRead();
        MenuSceneUI.instance.OnPlayerUpdate();
    }

    #region Localization

    public override void OnLanguageChanged() {
        // Setting needUpdate makes each button re-read its localized strings.
        UpdateButtons();
    }

    #endregion

    #region Button callbacks

    public void OnDismissButtonPressed() {
        SoundEffectPlayer.instance.PlayNegativeButtonSfx();
        GetComponent<Animator>().SetBool("show", false);
    }

    public void OnDismissAnimationCompleted() {
        // Delays teardown by 0.1 s after the dismiss animation ends.
        Invoke("SetInactive", 0.1f);
    }

    void SetInactive() {
        // The panel is destroyed rather than hidden, and unused assets are unloaded afterwards.
        DestroyImmediate(gameObject);
        Resources.UnloadUnusedAssets();
    }

    #endregion

    public void HandleBackButton() {
        OnDismissButtonPressed();
    }

    public void OnButtonPressed(Mission mission) {
        if (mission != null) {
            SoundEffectPlayer.instance.PlayPositiveButtonSfx();
            DialogCreator.instance.CreateMissionDialog(mission, null, OnAbandonMissionRequested, OnPlayMissionRequested);
        }
    }

    void OnAbandonMissionRequested(Mission mission) {
        missionPendingForAbandance = mission;
        DialogCreator.instance.CreateConfirmDialog(Localization.Get("Abandon mission?"), AbandonMissionPendingForAbandance, null);
    }

    void AbandonMissionPendingForAbandance() {
        AbandonMission(missionPendingForAbandance);
        // Safe to clear, because AbandonMission has already copied the mission into
        // missionToAbandon.
        missionPendingForAbandance = null;
    }

    void OnPlayMissionRequested(Mission mission) {
    }

    #region Api

    void AbandonMission(Mission mission) {
        this.missionToAbandon = mission;
        Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
        MissionPanelAbandonMissionLoader loader = GetComponent<MissionPanelAbandonMissionLoader>();
        loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), mission.id, OnAbandonMissionSuccess, OnAbandonMissionFailed, dialog);
    }

    void OnAbandonMissionSuccess(JSONNode playerJson, List<JSONNode> missionJsons, Dialog dialogReference) {
        GlobalVariables.player.ReadJson(playerJson);

        // Update missions
        List<Mission> missions = new List<Mission>();
        foreach (JSONNode missionJson in missionJsons) {
            Mission mission = Mission.CreateFromJson(missionJson);
            missions.Add(mission);
        }
        // The reply replaces the whole list, so the abandoned mission disappears only if the
        // server omits it.
        GlobalVariables.missions = missions;

        // The buttons are redrawn only after the loading dialog has finished dismissing.
        dialogReference.dismissAction += OnAbandonMissionDialogDismissedForSuccess;
        dialogReference.Dismiss();
        missionToAbandon = null;
    }

    void OnAbandonMissionDialogDismissedForSuccess() {
        UpdateButtons();
    }

    void OnAbandonMissionFailed(ApiFailure failure, Dialog dialogReference) {
        failureOnAbandonMission = failure;
        dialogReference.dismissAction += HandleFailureOnAbandonMission;
        dialogReference.Dismiss();
    }

    void HandleFailureOnAbandonMission() {
        // The retry reuses missionToAbandon, which is still set after a failure.
        ApiFailureHelper.HandleApiFailure(failureOnAbandonMission, RetryAbandonMission);
        failureOnAbandonMission = null;
    }

    void RetryAbandonMission() {
        AbandonMission(missionToAbandon);
    }

    void DrawMission() {
        Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
        MissionPanelDrawMissionLoader loader = GetComponent<MissionPanelDrawMissionLoader>();
        loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), OnDrawMissionSuccess, OnDrawMissionFailed, dialog);
    }

    void OnDrawMissionSuccess(JSONNode playerJson, List<JSONNode> missionJsons, Dialog dialogReference) {
        GlobalVariables.player.ReadJson(playerJson);

        // Update missions
        List<Mission> missions = new List<Mission>();
        foreach (JSONNode missionJson in missionJsons) {
            Mission mission = Mission.CreateFromJson(missionJson);
            missions.Add(mission);
        }
        GlobalVariables.missions = missions;

        dialogReference.dismissAction += OnDrawMissionDialogDismissedForSuccess;
        dialogReference.Dismiss();
    }

    void OnDrawMissionDialogDismissedForSuccess() {
        UpdateButtons();
    }

    void OnDrawMissionFailed(ApiFailure failure, Dialog dialogReference) {
        failureOnDrawMission = failure;
        dialogReference.dismissAction += HandleFailureOnDrawMission;
        dialogReference.Dismiss();
    }

    void HandleFailureOnDrawMission() {
        // Drawing carries no per-mission state, so the retry calls DrawMission directly.
        ApiFailureHelper.HandleApiFailure(failureOnDrawMission, DrawMission);
        failureOnDrawMission = null;
    }

    #endregion
}
