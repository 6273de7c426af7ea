/*
 * Shows an image looked up by profit.imageKey together with profit.text, both set in Reset. The
 * view can be dismissed at any time.
 */
using UnityEngine;

public class ProfitSummaryDialogImageView : ProfitSummaryDialogView
{
    public ImageProfitSummary profit;
    public UI2DSprite         image;
    public UILabel            label;

    public override void Reset()
    {
        base.Reset();
        image.sprite2D = SpriteHelper.Get(profit.imageKey.ToString());
        label.text     = profit.text.ToString();
    }

    protected override void UpdateView()
    {
        base.UpdateView();
    }

    public override bool CanDismiss() => true;
}
