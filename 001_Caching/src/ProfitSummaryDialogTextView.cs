/*
 * A text-only summary view: the base Update copies profit.text into the label every frame, and it
 * can be dismissed at any time.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class ProfitSummaryDialogTextView : ProfitSummaryDialogView
{
    public TextProfitSummary profit;
    public UILabel label;

    public override void Reset()
    {
        base.Reset();
    }

    protected override void UpdateView()
    {
        label.text = profit.text.ToString();
    }

    public override bool CanDismiss()
    {
        return true;
    }
}
