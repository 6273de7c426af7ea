/*
 * Holds one coin product's id and labels, filled in by MenuSceneBillingPanel, and passes presses
 * with that id back to the panel.
 */
using UnityEngine;

public class MenuSceneBillingPanelButton : MonoBehaviour
{

    public MenuSceneBillingPanel billingPanel;

    public string productId;
    public UILabel coinLabel;
    public UILabel priceLabel;

    public bool needUpdate;


    public void OnButtonPressed()
    {
        if (productId == null)
        {
            SkyLogger.Log("null productId. Skip OnButtonPressed");
        }
        billingPanel.OnButtonPressed(productId);
    }
}
