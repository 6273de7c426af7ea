/*
 * Drives a mail indicator whose animator "hasMail" flag follows whether the global mail list has
 * any entries. Pressing it shows the first mail in an OK dialog. Dismissing that dialog sends a
 * close request for that mail through a loader. On success, the reply replaces the global player,
 * mail, song-progress and item data, and the profit summaries are shown once the loading dialog
 * has closed. On failure, the failure is held until the dialog closes, then passed to a helper
 * along with a retry that resends the same request.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class MenuSceneMailButtonHolder : MonoBehaviour {
    public AudioClip ringClip;
    /// <summary>
    /// Mirrors the animator flag so that CheckMail rings only when the state changes from no mail
    /// to mail.
    /// </summary>
    public bool hasMail;

    /// <summary>
    /// Set when a mail is opened so the close request knows its id. It is cleared after a
    /// successful close and kept on failure, so a retry reuses it.
    /// </summary>
    private Mail viewingMail;
    /// <summary>
    /// Carries the summaries from the success callback to the dismiss action, because they are
    /// shown only after the loading dialog is gone.
    /// </summary>
    private List<ProfitSummary> profitSummaryOnCloseMail;

    private ApiFailure failureOnCloseMail;

    private void Start() {
        // Sets the initial state without the ring sound.
        hasMail = GlobalVariables.mails.Count > 0;
        GetComponent<Animator>().SetBool("hasMail", hasMail);
    }

    public void CheckMail() {
        // Only turns the flag on; it is turned off after a mail is closed and the list is re-read.
        if (!hasMail) {
            if (GlobalVariables.mails.Count > 0) {
                hasMail = true;
                SoundEffectPlayer.instance.PlaySfx(ringClip);
                GetComponent<Animator>().SetBool("hasMail", hasMail);
            }
        }
    }

    public void OnMailButtonPressed() {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        Mail mail = GlobalVariables.mails[0];
        viewingMail = mail;
        // The OK callback is what starts the close request, so nothing is sent until the player
        // dismisses the mail.
        DialogCreator.instance.CreateOkDialog(mail.content, OnMailDialogDismissed);
    }

    public void OnMailDialogDismissed() {
        Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
        CloseMailLoader loader = GetComponent<CloseMailLoader>();
        // Also serves as the retry callback, which is why it reads viewingMail instead of taking a
        // parameter.
        loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), viewingMail.id, OnCloseMailSuccess, OnCloseMailFailed, dialog);
    }

    private void OnCloseMailSuccess(JSONNode playerJson, List<JSONNode> profitSummaryJsons, List<JSONNode> mailJsons, List<JSONNode> songProgressJsons, List<JSONNode> playerItemJsons, Dialog dialogReference) {
        // Update player
        GlobalVariables.player.ReadJson(playerJson);

        // Read profit summaries
        List<ProfitSummary> profitSummaries = new List<ProfitSummary>();
        foreach (JSONNode profitSummaryJson in profitSummaryJsons) {
            ProfitSummary profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
            profitSummaries.Add(profitSummary);
        }
        profitSummaryOnCloseMail = profitSummaries;

        // Update mails
        List<Mail> mails = new List<Mail>();
        foreach (JSONNode mailJson in mailJsons) {
            Mail mail = Mail.CreateFromJson(mailJson);
            mails.Add(mail);
        }
        // The reply replaces the whole list rather than removing the closed mail locally.
        GlobalVariables.mails = mails;

        // Update song progresses
        Dictionary<int, PlayerSongProgress> songProgresses = new Dictionary<int, PlayerSongProgress>();
        foreach (JSONNode songProgressJson in songProgressJsons) {
            PlayerSongProgress songProgress = PlayerSongProgress.CreateFromJson(songProgressJson);
            // Dictionary.Add throws on a repeated song id, so ids in the reply must be unique; the
            // same holds for item ids below.
            songProgresses.Add(songProgress.songId, songProgress);
        }
        GlobalVariables.songProgresses = songProgresses;

        // Update player items
        Dictionary<int, PlayerItem> playerItems = new Dictionary<int, PlayerItem>();
        foreach (JSONNode playerItemJson in playerItemJsons) {
            PlayerItem playerItem = PlayerItem.CreateFromJson(playerItemJson);
            playerItems.Add(playerItem.itemId, playerItem);
        }
        GlobalVariables.playerItems = playerItems;

        viewingMail = null;

        // The handler is attached before Dismiss so the summary dialog opens only after the
        // loading dialog has closed.
        dialogReference.dismissAction += ShowProfitSummaryOnCloseMail;
        dialogReference.Dismiss();
    }

    void ShowProfitSummaryOnCloseMail() {
        // Disable mail if empty
        hasMail = GlobalVariables.mails.Count > 0;
        GetComponent<Animator>().SetBool("hasMail", hasMail);

        // UpdateData is handed to the summary dialog as its callback, so menu data refreshes after
        // the summaries.
        DialogCreator.instance.CreateProfitSummaryDialog(profitSummaryOnCloseMail, UpdateData);
        profitSummaryOnCloseMail = null;
    }

    private void UpdateData() {
        MenuSceneUI.instance.OnPlayerUpdate();

        MenuSceneCasualUISet casualUISet = MenuSceneUI.instance.uiSetManager.casualUISet;
        // Songs are repopulated only when the casual set is showing.
        if (casualUISet != null && casualUISet.isActiveAndEnabled) {
            casualUISet.PopulateSongItems();
        }
    }

    private void OnCloseMailFailed(ApiFailure failure, Dialog dialogReference) {
        failureOnCloseMail = failure;
        dialogReference.dismissAction += HandleFailureOnCloseMail;
        dialogReference.Dismiss();
    }

    private void HandleFailureOnCloseMail() {
        // Disable mail if empty
        hasMail = GlobalVariables.mails.Count > 0;
        GetComponent<Animator>().SetBool("hasMail", hasMail);

        // A retry reruns OnMailDialogDismissed, which opens a new loading dialog and resends with
        // the same viewingMail.
        ApiFailureHelper.HandleApiFailure(failureOnCloseMail, OnMailDialogDismissed);
        failureOnCloseMail = null;
    }

}
