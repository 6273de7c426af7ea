/*
 * Shows the player's coins, battle points and collectible count in the bottom bar, refreshed
 * through OnPlayerUpdate. The battle point button opens a cost dialog, and confirming runs
 * PurchaseBattlePointLoader behind a loading dialog. On success the player is updated and the
 * profit summaries are kept until the loading dialog closes, then shown; on failure
 * ApiFailureHelper takes over with PurchaseBattlePoint as the retry.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuSceneBottomPanel : MonoBehaviour
{

    public StaminaDisplay staminaDisplay;
    public UILabel coinLabel;
    public UILabel battlePointLabel;
    public GameObject battlePointAddIconMask;
    public GameObject collectibleViewObject;
    public UI2DSprite collectibleIconRenderer;
    public UILabel collectibleLabel;
	List<ProfitSummary> profitSummariesOnPurchaseBattlePoint;

    private void Start()
    {
        // The mask hides the add icon when battle point purchases are turned off in config.
        battlePointAddIconMask.SetActive(!GlobalVariables.config.allowPurchaseBattlePoint);
    }

    public void AdaptAspectRatio(float virtualHeight)
    {
        // Pins the panel to the bottom edge, e.g. a virtualHeight of 720 puts it at y = -360.
        transform.localPosition = new Vector3(0, -(virtualHeight / 2), 0);
    }

    public void OnPlayerUpdate()
    {
        coinLabel.text = string.Empty + GlobalVariables.player.coin;
        battlePointLabel.text = string.Empty + GlobalVariables.player.battlePoint;

        if (GlobalVariables.playerCollectionEvent != null)
        {
            collectibleViewObject.SetActive(true);
            // The icon comes back through a callback, so the sprite may be set after this method
            // returns.
            CollectibleIconCache.RequestItemIcon(GlobalVariables.playerCollectionEvent.eventId, OnCollectibleIconReady);
            collectibleLabel.text = string.Empty + GlobalVariables.playerCollectionEvent.collectibleCount;
        }
        else
        {
            collectibleViewObject.SetActive(false);
        }
    }

    void OnCollectibleIconReady(Sprite sprite)
    {
        collectibleIconRenderer.sprite2D = sprite;
    }

    public void OnCoinButtonPressed()
    {
        MenuSceneUI.instance.OnShopButtonPressed();
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
    }

    public void OnBattlePointButtonPressed()
    {
        // Presses are ignored while any panel is open.
        if (MenuSceneUI.instance.panelManager.IsAnyPanelActive())
        {
            return;
        }

        SoundEffectPlayer.instance.PlayPositiveButtonSfx();

        if (GlobalVariables.config.allowPurchaseBattlePoint)
        {
            SoundEffectPlayer.instance.PlayPositiveButtonSfx();
            DialogCreator.instance.CreateCostDialog2(string.Format(Localization.Get("Purchase up to {0} BP per day"), GlobalVariables.config.battlePointPurchaseAmount), new Cost[] {
                new Cost(GlobalVariables.config.battlePointPurchaseCostCoin, 0, 0)
            }, PurchaseBattlePoint, null);
        }
    }

    /// <summary>
    /// Fits the cost dialog's callback signature; the chosen cost is not used, since the server
    /// sets the price.
    /// </summary>
    void PurchaseBattlePoint(Cost cost)
    {
        PurchaseBattlePoint();
    }

    void PurchaseBattlePoint()
    {
        Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
        PurchaseBattlePointLoader loader = this.GetComponent<PurchaseBattlePointLoader>();
		loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), OnPurchaseSuccess, OnPurchaseFailed, dialog);
    }

	public void OnPurchaseSuccess(SimpleJSON.JSONNode playerJson, List<SimpleJSON.JSONNode> profitSummaryJsons, Dialog dialogReference)
    {
        GlobalVariables.player.ReadJson(playerJson);
		var profitSummaries = new List<ProfitSummary>();
		foreach (SimpleJSON.JSONNode profitSummaryJson in profitSummaryJsons)
		{
			var profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
			// Summaries that fail to parse into an object are dropped instead of being added as
			// null.
			if (profitSummary != null)
				profitSummaries.Add(profitSummary);
        }

		profitSummariesOnPurchaseBattlePoint = profitSummaries;

        // Without a dialog reference, no refresh and no summary dialog follow.
        if (dialogReference != null)
        {
            dialogReference.dismissAction += OnLoadingDialogDismissedOnPurchaseBattlePointSuccess;
            dialogReference.Dismiss();
        }
    }

    public void OnLoadingDialogDismissedOnPurchaseBattlePointSuccess()
    {
        MenuSceneUI.instance.OnPlayerUpdate();

		DialogCreator.instance.CreateProfitSummaryDialog(profitSummariesOnPurchaseBattlePoint, MenuSceneUI.instance.OnPlayerUpdate);
		// Cleared once passed to the dialog, so a later purchase starts from a fresh list.
		profitSummariesOnPurchaseBattlePoint = null;
    }

    public void OnPurchaseFailed(ApiFailure failure, Dialog dialogReference)
    {
        ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, PurchaseBattlePoint, true);
    }
}
