/*
 * Fills a purchase recommendation dialog from the recommendation and item set beforehand, then
 * calls Show. GetRecommendation returns that recommendation to the base class's dismiss listeners.
 */
using UnityEngine;

public class BillingRecommendationDialog : RecommendationDialog
{
    public Recommendation recommendation;
    public PurchasableItem purchasableItem;

    public UILabel titleLabel;
    public UILabel messageLabel;
    public UILabel productNameLabel;
    public UILabel priceLabel;

    public override Recommendation GetRecommendation()
    {
        return recommendation;
    }

    void Start()
    {
        titleLabel.text = recommendation.title.ToString();
        messageLabel.text = string.Format(recommendation.message.ToString());
        // The displayed product name is the local id without its first six characters.
        productNameLabel.text = purchasableItem.LocalId.Remove(0, 6);
        priceLabel.text = purchasableItem.localizedPriceString;

        Show();
    }
}
