/*
 * Animates an unlock-point gauge from profit.extremeUnlockPointInitial toward
 * extremeUnlockPointFinal as playProgress moves from 0 to 1. It plays a tick sound on each rise
 * and sets the animator's "unlocked" flag once the required amount is reached. Dismissal waits
 * until the shown value reaches the final value. Reset must run first so that lastValue holds its
 * -1 sentinel and the flags are cleared.
 */
using UnityEngine;

public class ProfitSummaryDialogExtremeUnlockPointView : ProfitSummaryDialogView
{
    public ExtremeUnlockPointProfitSummary profit;
    public BarView                         pointBar;

    public float playProgress;
    public int   lastValue;

    public bool animationCompleted;

    public override void Reset()
    {
        base.Reset();
        // -1 means no value shown yet, so the first UpdateView records a value without playing a
        // sound.
        lastValue = -1;
        GetComponent<Animator>().SetBool("unlocked", false);
        animationCompleted = false;
    }

    protected override void UpdateView()
    {
        GetComponent<Animator>().SetBool("animationStarted", true);

        // Compute current value
        var extremeUnlockPointDiff    = profit.extremeUnlockPointFinal - profit.extremeUnlockPointInitial;
        // The cast truncates: with initial 10, final 30 and playProgress 0.5, the value is 10 +
        // (int)10.0 = 20.
        var extremeUnlockPointCurrent = profit.extremeUnlockPointInitial + (int) (extremeUnlockPointDiff * playProgress);

        if (lastValue != extremeUnlockPointCurrent) {
            // When the extreme unlock point changed
            if (lastValue != -1 && lastValue < extremeUnlockPointCurrent) {
                SoundEffectPlayer.instance.PlayExpSfx();
            }
            lastValue = extremeUnlockPointCurrent;
        }

        pointBar.SetValue(extremeUnlockPointCurrent, profit.requiredExtremeUnlockPoint);

        // Checking the current flag first means the "unlocked" transition is set only once per
        // Reset.
        if (!GetComponent<Animator>().GetBool("unlocked") && extremeUnlockPointCurrent >= profit.requiredExtremeUnlockPoint) {
            // When the extreme unlock point gauge is filled
            GetComponent<Animator>().SetBool("unlocked", true);
        }

        // Because of truncation, a rising gauge only reaches the final value when playProgress
        // reaches 1.
        if (extremeUnlockPointCurrent >= profit.extremeUnlockPointFinal) {
            // When the extreme unlock point animation finished
            animationCompleted = true;
        }
    }

    private void OnUnlockedSfxRequested()
    {
        SoundEffectPlayer.instance.PlayAccomplishedSfx();
    }

    public override bool CanDismiss()
    {
        return animationCompleted;
    }
}
