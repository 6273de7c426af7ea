/*
 * Animates one song's unlock points from an initial to a final value. Reset copies the song's
 * limits into the progression bar. While playing is true, the base Update advances playProgress.
 * Every frame, UpdateView maps playProgress to a point value, pushes changes to the bar and plays
 * a sound when the value rises.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class ProfitSummaryDialogUnlockPointView : ProfitSummaryDialogView
{
    public UnlockPointProfitSummary profit;
    public UI2DSprite coverRenderer;
    public MenuSceneDifficultyPanelProgressionBar progressionBar;

    public int maxValue;
    public int initialValue;
    public int finalValue;
    public int valueForExtreme;
    public int valueForRandomMode;

    /// <summary>
    /// playProgress runs from 0 to 1, and lastValue holds the value last sent to the bar so that
    /// UpdateView can detect changes.
    /// </summary>
    public float playProgress;
    public int lastValue;

    public override void Reset()
    {
        base.Reset();

        playProgress = 0;

        SongCoverCache.Request(profit.songId, coverRenderer);

        SongMetaData songMetaData = GlobalVariables.GetSongMetaData(profit.songId);
        maxValue = songMetaData.MaxUnlockPoint;
        initialValue = profit.unlockPointInitial;
        finalValue = profit.unlockPointFinal;
        valueForExtreme = songMetaData.requiredExtremeUnlockPoint;
        valueForRandomMode = songMetaData.requiredUnlockPointForRandomMode;

        progressionBar.maxUnlockPoint = maxValue;
        progressionBar.currentUnlockPoint = initialValue;
        progressionBar.requiredUnlockPointForExtreme = valueForExtreme;
        progressionBar.requiredUnlockPointForRandomMode = valueForRandomMode;

        lastValue = initialValue;

        progressionBar.currentUnlockPoint = initialValue;
        progressionBar.needUpdate = true;
    }

    protected override void UpdateProgress()
    {
        // Doubling deltaTime makes the animation last about half a second before it clamps at 1
        // and stops.
        playProgress += Time.deltaTime * 2;

        if(playProgress >= 1)
        {
            playProgress = 1;
            playing = false;
        }
    }

    protected override void UpdateView()
    {
        int farProgress = finalValue - initialValue;
        // Linear interpolation truncated to int: initial 10, final 30 and playProgress 0.25 give
        // 10 + (int)(20 * 0.25) = 15.
        int progress = initialValue + (int)(farProgress * playProgress);

        if(lastValue != progress)
        {
            // A lastValue of -1 or a falling value updates the bar silently; only a rise plays the
            // sound.
            if(lastValue == -1)
            {
                progressionBar.currentUnlockPoint = progress;
            }
            else if (lastValue < progress)
            {
                SoundEffectPlayer.instance.PlayExpSfx();
                progressionBar.currentUnlockPoint = progress;
            }
            else
            {
                progressionBar.currentUnlockPoint = progress;
            }

            progressionBar.needUpdate = true;
        }

        lastValue = progress;
    }

    void OnUnlockedSfxRequested()
    {
        SoundEffectPlayer.instance.PlayAccomplishedSfx();
    }

    public override bool CanDismiss()
    {
        // The dialog stays open until the animation has finished.
        return !playing;
    }
}
