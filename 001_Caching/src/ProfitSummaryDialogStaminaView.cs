/*
 * Moves the stamina display from staminaInitial to staminaFinal as progress grows by frame time in
 * UpdateProgress. Dismissal waits until progress reaches 1.
 */
using UnityEngine;

public class ProfitSummaryDialogStaminaView : ProfitSummaryDialogView
{
    public StaminaProfitSummary profit;
    public StaminaDisplay       display;

    public float progress;

    public override void Reset()
    {
        base.Reset();
        progress = 0.0f;
    }

    protected override void UpdateProgress()
    {
        progress += Time.deltaTime;
        // The clamp makes progress 1 give exactly initial + diff, the final stamina.
        if (progress > 1.0f) {
            progress = 1.0f;
        }
    }

    protected override void UpdateView()
    {
        int staminaDiff = profit.staminaFinal - profit.staminaInitial;
        // With initial 20, final 50 and progress 0.5, stamina is 20 + 15 = 35.
        int stamina     = profit.staminaInitial + (int) (staminaDiff * progress);
        
        display.SetValue(stamina, profit.maxStamina);
    }

    public override bool CanDismiss()
    {
        return progress >= 1.0f;
    }
}
