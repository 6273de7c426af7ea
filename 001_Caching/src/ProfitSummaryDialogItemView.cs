/*
 * Shows the summary item's icon by requesting it from ItemIconCache on every UpdateView call. The
 * view can always be dismissed.
 */
using UnityEngine;

public class ProfitSummaryDialogItemView : ProfitSummaryDialogView
{
    public ItemProfitSummary profit;
    public UI2DSprite        imageRenderer;

    protected override void UpdateView()
    {
        var item = GlobalVariables.items[profit.itemId];
        ItemIconCache.Request(profit.itemId, imageRenderer);
    }

    public override bool CanDismiss() => true;
}
