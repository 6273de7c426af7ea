/*
 * Animates mission progress from progressInitial toward progressFinal, capped at the target, as
 * playProgress moves. It shows "progress/target", plays a tick sound on each rise, and sets the
 * animator's "completed" flag once the target is reached. OnCompletedAnimationStarted and
 * OnCompletedAnimationCompleted toggle completedAnimationPlaying, and dismissal is blocked while
 * it is set.
 */
using UnityEngine;

public class ProfitSummaryDialogMissionView : ProfitSummaryDialogView
{
    public    MissionProfitSummary profit;
    public    UILabel              descLabel;
    public    UILabel              progressLabel;
    public    bool                 completedShow = false;
    public    float                playProgress;
    public    int                  missionProgressInitial;
    public    int                  missionProgressFinal;
    public    int                  missionProgressIncrement;
    public    int                  target;
    public    int                  lastProgress;
    public    bool                 animationCompleted = false;
    public    bool                 completedAnimationPlaying = false;

    public override void Reset()
    {
        base.Reset();
        animationCompleted = false;
        playProgress = 0.0f;
        descLabel.text = profit.GetDescription(true);
        completedShow = false;
        missionProgressInitial = profit.progressInitial;
        missionProgressFinal = profit.progressFinal;
        target = profit.target;
        // Progress beyond the target is not shown: with initial 3, final 12 and target 10, the
        // final value becomes 10 and the increment 7.
        if (missionProgressFinal > target) {
            missionProgressFinal = target;
        }
        missionProgressIncrement = missionProgressFinal - missionProgressInitial;
        // -1 means no progress shown yet, so the first update plays no sound.
        lastProgress = -1;
        playing = true;
    }

    protected override void UpdateView()
    {
        GetComponent<Animator>().SetBool("animationStarted", true);

        // With initial 3, increment 7 and playProgress 0.5, progress is 3 + (int)3.5 = 6.
        int progress = missionProgressInitial + (int) (missionProgressIncrement * playProgress); // 보여질 미션진행도

        if (lastProgress != progress) {
            if (lastProgress != -1 && lastProgress < progress) {
                SoundEffectPlayer.instance.PlayExpSfx();
            }
            lastProgress = progress;
        }

        progressLabel.text = progress + "/" + target;

        if (progress >= target) {                       // 목표달성
            GetComponent<Animator>().SetBool("completed", true);
        }

        // Reset sets the increment to final minus initial, so their sum equals
        // missionProgressFinal and this result depends only on completedAnimationPlaying.
        if (completedAnimationPlaying || missionProgressInitial + missionProgressIncrement < missionProgressFinal) {
            animationCompleted = false;
        } else {
            animationCompleted = true;
        }
    }

    private void OnCompletedSfxRequested()
    {
        SoundEffectPlayer.instance.PlayAccomplishedSfx();
    }

    public void OnCompletedAnimationStarted()
    {
        completedAnimationPlaying = true;
    }

    public void OnCompletedAnimationCompleted()
    {
        completedAnimationPlaying = false;
    }

    public override bool CanDismiss()
    {
        // The rule is recomputed here instead of reading animationCompleted, so it also holds
        // before any UpdateView call.
        return !completedAnimationPlaying && missionProgressInitial + missionProgressIncrement >= missionProgressFinal;
    }
}
