/*
 * Runs the song-draw panel: on enable it shows the player's coins and tokens, and each draw button
 * opens a cost dialog for one or ten draws. The accepted Cost is stored and sent through
 * GachaLoader, which fires a success or failure callback with a loading dialog. On success the
 * global player, song progress and item state are rebuilt from the returned JSON. Once the loading
 * dialog closes, a single draw picks out its song result for the award or empty screen, then a
 * profit summary dialog, and finally the panel state is restored. doNotDismiss,
 * isCallingDrawSongApi and the animator bools is_popping and is_clicking together decide when
 * presses and dismissal are honoured.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class MenuSceneGachaPanel : MenuScenePanel {
    public GameObject freeButtonObject;
    public UILabel freeSubtitleLabel;
    public UILabel costLabel;
    public UI2DSprite backgroundRenderer;
    public GameObject currencyPanelObject;
    public UILabel coinViewLabel;
    public GameObject songTokenViewObject;
    public UILabel songTokenViewLabel;
    public MenuSceneNewsImageManager newsImageManager;

    /// <summary>
    /// Set when a draw request starts and cleared when its loading dialog is handled; while true,
    /// OnDismissButtonPressed does nothing.
    /// </summary>
    public bool isCallingDrawSongApi = false;
    /// <summary>
    /// Set by every draw button and cleared on rejection, on failure or after the profit summary
    /// dialog closes, so the panel can't be dismissed mid-flow.
    /// </summary>
    public bool doNotDismiss = false;

    /// <summary>
    /// The fields below carry one draw's results from the success callback through the
    /// loading-dismiss handler, award screen and summary dialog.
    /// </summary>
    private Cost costOnGacha;
    private ApiFailure failureOnGacha;
    private List<ProfitSummary> profitSummariesOnGacha;
    private int songIdOnGacha;
    private bool isNewOnGacha;
    private Recommendation recomOnGacha;

    private void OnEnable() {
        // OnProfitSummaryDialogDismissed calls this again after a draw, so these labels pick up
        // the updated player values.
        costLabel.text = string.Empty + GlobalVariables.config.drawSongPrice;
        // The free button and token view appear only with at least one token; zero hides both.
        if (GlobalVariables.player.songToken > 0) {
            freeButtonObject.SetActive(true);
            freeSubtitleLabel.text = string.Format(Localization.Get("gacha_remaining"), GlobalVariables.player.songToken);
            songTokenViewObject.SetActive(true);
        } else {
            freeButtonObject.SetActive(false);
            songTokenViewObject.SetActive(false);
        }
        coinViewLabel.text = string.Empty + GlobalVariables.player.coin;
        songTokenViewLabel.text = string.Empty + GlobalVariables.player.songToken;
    }

    private void Start () {
        backgroundRenderer.sprite2D = newsImageManager.backgroundForDrawSongPanel;
        AdaptAspectRatio();
    }

    private void AdaptAspectRatio() {
        int screenPortraitWidth = 2048;
        float boundedRatio = ScreenSizeHelper.GetBoundedScreenRatio();
        // Example: with a bounded ratio of 1.5 this gives 2048 / 1.5 ≈ 1365.3, so the currency
        // panel sits at x = -1024, y ≈ -682.7.
        float originalWidth = screenPortraitWidth / boundedRatio;
        currencyPanelObject.transform.localPosition = new Vector3(-1024, -originalWidth / 2, 0);
    }	

    private void Update () {
	}

    public void OnFreeButtonPressed() {
        // Set before the animator checks, so a back press while the cost dialog is open is
        // ignored.
        doNotDismiss = true;
        // A press counts only while the panel is popping and not already in its clicking state.
        if (!GetComponent<Animator>().GetBool("is_popping")) return;
        if (GetComponent<Animator>().GetBool("is_clicking")) return;

        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        DialogCreator.instance.CreateCostDialog2(Localization.Get("reference_before_gacha"),
            new Cost[] { new Cost(0, 0, 1) }, new CostDialog2.CostListener(OnGachaAccepted), OnPurchasePromptRejected);
    }

    public void OnGachaButtonPressed() {
        doNotDismiss = true;
        if (!GetComponent<Animator>().GetBool("is_popping")) return;
        if (GetComponent<Animator>().GetBool("is_clicking")) return;

        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        // The dialog offers a token cost and a coin-price cost and returns the one chosen to
        // OnGachaAccepted.
        DialogCreator.instance.CreateCostDialog2(Localization.Get("reference_before_gacha"),
            new Cost[] { new Cost(0, 0, 1), new Cost(GlobalVariables.config.drawSongPrice, 0, 0) }, new CostDialog2.CostListener(OnGachaAccepted), OnPurchasePromptRejected);
    }

    public void OnGachaX10ButtonPressed() {
        doNotDismiss = true;
        if (!GetComponent<Animator>().GetBool("is_popping")) return;
        if (GetComponent<Animator>().GetBool("is_clicking")) return;
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();

        Cost[] costs;
        // The ten-token option is offered only with 10 or more tokens; with 9 tokens and a price
        // of 100, only a cost of 1000 is shown.
        if (GlobalVariables.player.songToken < 10) {
            costs = new Cost[]{new Cost(GlobalVariables.config.drawSongPrice*10, 0, 0)};
        } else {
            costs = new Cost[]{new Cost(0, 0, 10), new Cost(GlobalVariables.config.drawSongPrice*10, 0, 0)};
        }
        DialogCreator.instance.CreateCostDialog2(Localization.Get("reference_before_gacha_x10"),
            costs, new CostDialog2.CostListener(OnGachaX10Accepted), OnPurchasePromptRejected);
    }

    public void OnPurchasePromptRejected() {
        doNotDismiss = false;
    }

    public void OnDismissButtonPressed() {
        // With a prompt or request pending, this returns with no sound and no animation change.
        if ((!doNotDismiss) && (!isCallingDrawSongApi)) {
            SoundEffectPlayer.instance.PlayNegativeButtonSfx();
        } else {
            return;
        }
        // Clearing is_popping also makes every draw button ignore presses.
        GetComponent<Animator>().SetBool("is_popping", false);
    }

    public void OnDismissAnimationCompleted() {
        Invoke("OnDismissAnimationCompletedDelayed", 0.1f);
    }

    /// <summary>
    /// Runs 0.1 seconds after the dismiss animation completes; it destroys the panel, then unloads
    /// assets that are no longer referenced.
    /// </summary>
    private void OnDismissAnimationCompletedDelayed() {
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    public override void HandleBackButton() {
        OnDismissButtonPressed();
    }

    public void OnGachaAccepted(Cost cost) {
        // Kept in a field because a retry through the failure handler calls Gacha again without a
        // new dialog.
        costOnGacha = cost;
        Gacha();
    }

    public void OnGachaX10Accepted(Cost cost) {
        costOnGacha = cost;
        GachaX10();
    }

    public void Gacha() {
        // Reset so that a draw with no song summary leaves songIdOnGacha at 0, which later selects
        // the empty-draw screen.
        songIdOnGacha = 0;
        isNewOnGacha = false;
        isCallingDrawSongApi = true;
        Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
        // The chosen cost's currency name decides what the request spends; count 1 is a single
        // draw, and the loading dialog is handed to the callbacks to dismiss.
        GetComponent<GachaLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
            costOnGacha.GetOnlyCurrencyName(), 1, new GachaLoader.SuccessListener(OnGachaSuccess), new GachaLoader.FailureListener(OnGachaFailure), dialog);
    }

    public void GachaX10() {
        songIdOnGacha = 0;
        isNewOnGacha = false;
        isCallingDrawSongApi = true;
        Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
        GetComponent<GachaLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
            costOnGacha.GetOnlyCurrencyName(), 10, new GachaLoader.SuccessListener(OnGachaX10Success), new GachaLoader.FailureListener(OnGachaX10Failure), dialog);
    }

    private void OnGachaSuccess(JSONNode playerJson,
        List<JSONNode> songProgressJsons, List<JSONNode> playerItemJsons, List<JSONNode> profitSummaryJsons, JSONNode recommandationJson, Dialog dialogReference) {

        // Player, song progress and item state are replaced wholesale; a duplicate songId or
        // itemId would make Dictionary.Add throw.
        GlobalVariables.player.ReadJson(playerJson);

        var songProgresses = new Dictionary<int, PlayerSongProgress>();
        foreach (var s in songProgressJsons) {
            var songProgress = PlayerSongProgress.CreateFromJson(s);
            songProgresses.Add(songProgress.songId, songProgress);
        }
        GlobalVariables.songProgresses = songProgresses;

        var playerItems = new Dictionary<int, PlayerItem>();
        foreach (var p in playerItemJsons) {
            var playerItem = PlayerItem.CreateFromJson(p);
            playerItems.Add(playerItem.itemId, playerItem);
        }
        GlobalVariables.playerItems = playerItems;

        var profitSummaries = new List<ProfitSummary>();
        foreach (var profitSummaryJson in profitSummaryJsons) {
            var profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
            // Summaries that CreateFromJson returns as null are dropped.
            if (profitSummary != null) {
                profitSummaries.Add(profitSummary);
            }
        }
        profitSummariesOnGacha = profitSummaries;
        recomOnGacha = Recommendation.CreateFromJson(recommandationJson);

        // Subscribing before Dismiss defers the UI follow-up until the loading dialog has closed.
        dialogReference.dismissAction += OnGachaLoadingDismissed;
        dialogReference.Dismiss();
    }

    /// <summary>
    /// Parses exactly as OnGachaSuccess does but chains to the ten-draw dismiss handler instead.
    /// </summary>
    private void OnGachaX10Success(JSONNode playerJson,
        List<JSONNode> songProgressJsons, List<JSONNode> playerItemJsons, List<JSONNode> profitSummaryJsons, JSONNode recommandationJson, Dialog dialogReference) {

        GlobalVariables.player.ReadJson(playerJson);

        var songProgresses = new Dictionary<int, PlayerSongProgress>();
        foreach (var s in songProgressJsons) {
            var songProgress = PlayerSongProgress.CreateFromJson(s);
            songProgresses.Add(songProgress.songId, songProgress);
        }
        GlobalVariables.songProgresses = songProgresses;

        var playerItems = new Dictionary<int, PlayerItem>();
        foreach (var p in playerItemJsons) {
            var playerItem = PlayerItem.CreateFromJson(p);
            playerItems.Add(playerItem.itemId, playerItem);
        }
        GlobalVariables.playerItems = playerItems;

        var profitSummaries = new List<ProfitSummary>();
        foreach (var profitSummaryJson in profitSummaryJsons) {
            var profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
            if (profitSummary != null) {
                profitSummaries.Add(profitSummary);
            }
        }
        profitSummariesOnGacha = profitSummaries;
        recomOnGacha = Recommendation.CreateFromJson(recommandationJson);

        dialogReference.dismissAction += OnGachaX10LoadingDismissed;
        dialogReference.Dismiss();
    }

    private void OnReadyForAwardScreen() {
        Invoke("OnReadyForAwardScreenDelayed", 0.1f);
    }

    private void OnReadyForAwardScreenDelayed() {
        // A songIdOnGacha of 0 means no song was found, so the empty-draw screen is shown.
        if (songIdOnGacha != 0) {
            SpecialScreenCreator.instance.CreateAwardScreen(songIdOnGacha, isNewOnGacha, OnAwardScreenDismissed);
        } else {
            SpecialScreenCreator.instance.CreateEmptyGachaScreen(OnAwardScreenDismissed);
        }
    }

    private void OnAwardScreenDismissed() {
        // For a single draw the song summary was already removed, so this dialog lists only the
        // other profits.
        DialogCreator.instance.CreateProfitSummaryDialog(profitSummariesOnGacha, OnProfitSummaryDialogDismissed);
        MenuSceneMusicPlayer.instance.shouldStopMusic = false;
    }

    private void OnProfitSummaryDialogDismissed() {
        // Clears both guard flags and returns the animator to popping and not clicking, so the
        // buttons work again; OnEnable then refreshes the labels.
        doNotDismiss = false;
        isCallingDrawSongApi = false;
        GetComponent<Animator>().SetBool("is_popping", true);
        GetComponent<Animator>().SetBool("is_clicking", false);
        OnEnable();

        MenuSceneRecommendationManager.instance.HandleRecommendation(recomOnGacha);
        // Cleared so the same recommendation is not handled twice.
        recomOnGacha = null;
    }

    private void OnGachaFailure(ApiFailure failure, Dialog dialogReference) {
        // Cleanup waits for the loading dialog to close; Gacha is passed along and reuses
        // costOnGacha.
        dialogReference.dismissAction += delegate { 
            ApiFailureHelper.HandleApiFailure(failure, Gacha);
            isCallingDrawSongApi = false;
            doNotDismiss = false;
        };
        dialogReference.Dismiss();
    }

    private void OnGachaX10Failure(ApiFailure failure, Dialog dialogReference) {
        dialogReference.dismissAction += delegate { 
            ApiFailureHelper.HandleApiFailure(failure, GachaX10);
            doNotDismiss = false;
            isCallingDrawSongApi = false;
        };
        dialogReference.Dismiss();
    }

    private void OnGachaLoadingDismissed() {
        MenuSceneUI.instance.casualUISet.PopulateSongItems();
        MenuSceneUI.instance.OnPlayerUpdate();

        ProfitSummary selected = null;
        // Only summaries whose exact type is SongProfitSummary match; if several do, the last one
        // wins.
        foreach (var profitSummary in profitSummariesOnGacha) {
            if (profitSummary.GetType() == typeof(SongProfitSummary)) {
                songIdOnGacha = ((SongProfitSummary) profitSummary).songId;
                isNewOnGacha = ((SongProfitSummary) profitSummary).isNew;
                selected = profitSummary;
            }
        }
        // If nothing matched, selected stays null and Remove leaves the list unchanged.
        profitSummariesOnGacha.Remove(selected);

        // When a song is found, is_clicking is set and music is flagged to stop; otherwise the
        // award screen is skipped and the summary dialog opens directly.
        if (songIdOnGacha != 0) {
            GetComponent<Animator>().SetBool("is_clicking", true);
            MenuSceneMusicPlayer.instance.shouldStopMusic = true;
        } else {
            DialogCreator.instance.CreateProfitSummaryDialog(profitSummariesOnGacha, OnProfitSummaryDialogDismissed);
        }
        // Only the request flag clears here; doNotDismiss stays set until the summary dialog
        // closes.
        isCallingDrawSongApi = false;
    }

    /// <summary>
    /// No song is picked out here, so songIdOnGacha keeps the 0 set by GachaX10 and every summary
    /// stays in the list.
    /// </summary>
    private void OnGachaX10LoadingDismissed() {
        MenuSceneUI.instance.casualUISet.PopulateSongItems();
        MenuSceneUI.instance.OnPlayerUpdate();
        GetComponent<Animator>().SetBool("is_clicking", true);
        MenuSceneMusicPlayer.instance.shouldStopMusic = true;
        isCallingDrawSongApi = false;
    }
}
