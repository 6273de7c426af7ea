/*
 * Fills its buttons from the billing manager's consumables whose local id starts with the coin
 * prefix, and sends button presses to BillingManager.InitiatePurchase only while the panel's show
 * flag is set. Dismissing clears that flag and destroys the panel shortly after the close
 * animation ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuSceneBillingPanel : MenuScenePanel
{

    public MenuSceneBillingPanelButton[] buttons;


    #region Unity methods

    // Use this for initialization
    void Start()
    {
        // Get all consumables from billing manager and setup the panel by them.

        PurchasableItem[] consumables = BillingManager.instance.GetConsumables();
        // Counts only coin products, so buttons are filled in order with no gaps left by skipped
        // items.
        int buttonIndex = 0;
        for (int i = 0; i < consumables.Length; i++)
        {
            if (!consumables[i].LocalId.StartsWith(Constants.coinIapIdPrefix))
            {
                continue;
            }

            buttons[buttonIndex].productId = consumables[i].LocalId;
            buttons[buttonIndex].coinLabel.text = consumables[i].LocalId.Remove(0, 6); // Removes the first 6 chars of the product id prefix
            buttons[buttonIndex].priceLabel.text = consumables[i].localizedPriceString;
            buttons[buttonIndex].billingPanel = this;

            buttonIndex++;
        }
    }

    #endregion

    #region Public methods

    public void OnPlayerUpdate()
    {

    }

    #region Dismissing

    public void OnDismissButtonPressed()
    {
        SoundEffectPlayer.instance.PlayNegativeButtonSfx();

        // Clearing the show flag also makes OnButtonPressed ignore presses while the panel closes.
        this.GetComponent<Animator>().SetBool(Constants.panelShowParam, false);
    }

    public void OnDismissAnimationCompleted()
    {
        // HACK: Wait for dismissing animation
        Invoke("SetInactive", 0.1f);
    }

    void SetInactive()
    {
        // The panel is destroyed outright, then assets it alone referenced are unloaded.
        DestroyImmediate(this.gameObject);
        Resources.UnloadUnusedAssets();
    }

    public override void HandleBackButton()
    {
        OnDismissButtonPressed();
    }

    #endregion

    public void OnButtonPressed(string productId)
    {
        // Presses during the close animation, or before the panel is shown, start no purchase.
        if (!this.GetComponent<Animator>().GetBool(Constants.panelShowParam))
        {
            return;
        }

        BillingManager.instance.InitiatePurchase(productId);
    }

    #endregion
}
