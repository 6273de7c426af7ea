/*
 * Shows a seven-day attendance card. Reset fills seven reward slots from rewardTypes and
 * rewardParams, shows the stamps of the days in oldSequence at once, and prepares hidden, enlarged
 * stamps for the later days in newSequence. Each ShowNextDay call enables the next stamp.
 * UpdateView then fades that stamp's alpha up to 1 while its scale shrinks from 1.5 to 1. Reset
 * must run before UpdateView because it builds stampTransforms, and dismissal waits until dayIndex
 * has passed the last stamp.
 */
using System;
using UnityEngine;

public class ProfitSummaryDialogFirstSevenDayAttendanceView : ProfitSummaryDialogView
{
    public    FirstSevenDayAttendanceProfitSummary profit;
    public    UI2DSprite                           coverRenderer;
    public    UILabel                              ruleLabel;
    public    UI2DSprite[]                         rewardIconRenderers;
    public    UILabel[]                            rewardAmountLabels;
    public    UI2DSprite[]                         stampRenderers;
    /// <summary>
    /// Holds the transforms of the matching stampRenderers entries, filled by Reset.
    /// </summary>
    private   Transform[]                          stampTransforms;
    public    Sprite                               checkedSprite;
    public    Sprite                               crossedSprite;
    public    int                                  dayIndex;
    public    bool                                 animationCompleted;
    public    Sprite                               coinSprite;
    public    Sprite                               songTokenSprite;

    protected override void UpdateView()
    {
        foreach (var i in stampRenderers.Length.Range()) {
            // Disabled stamps stay hidden, and stamps that are fully opaque are already finished.
            if (!stampRenderers[i].enabled) continue;
            if (stampRenderers[i].alpha == 1.0f) continue;

            // Alpha rises by 2 per second, so one stamp fades in over half a second.
            stampRenderers[i].alpha = Mathf.MoveTowards(stampRenderers[i].alpha, 1.0f, Time.deltaTime * 2.0f);

            // Scale follows alpha: alpha 0 gives 1.5, alpha 0.5 gives 1.25, and alpha 1 gives 1.0.
            float localScale = Mathf.Lerp(1.5f, 1.0f, stampRenderers[i].alpha);
            stampTransforms[i].localScale = new Vector3(localScale, localScale, 1.0f);
        }
    }

    public override void Reset()
    {
        playing = false;
        animationCompleted = false;
        // A rewardSongId of zero requests no cover.
        if (profit.rewardSongId != 0) {
            SongCoverCache.Request(profit.rewardSongId, coverRenderer);
        }
        ruleLabel.text = profit.rule.ToString();
        // rewardTypes, rewardParams, rewardIconRenderers and rewardAmountLabels each need at least
        // seven entries.
        foreach (var i in 7.Range()) {
            if (profit.rewardTypes[i].Equals("coin")) {
                rewardIconRenderers[i].sprite2D = coinSprite;
                // An amount of 1 or less leaves the label empty, and an amount of 3 shows "3".
                rewardAmountLabels[i].text = profit.rewardParams[i] <= 1 ? string.Empty : string.Empty + profit.rewardParams[i];
            } else if (profit.rewardTypes[i].Equals("songToken")) {
                rewardIconRenderers[i].sprite2D = songTokenSprite;
                rewardAmountLabels[i].text = profit.rewardParams[i] <= 1 ? string.Empty : string.Empty + profit.rewardParams[i];
            } else {
                rewardIconRenderers[i].sprite2D = null;
                rewardAmountLabels[i].text = string.Empty;
            }
        }
        stampTransforms = new Transform[stampRenderers.Length];
        dayIndex = 0;
        foreach (var i in stampRenderers.Length.Range()) {
            stampTransforms[i] = stampRenderers[i].transform;
            if (i < profit.oldSequence.Length) {
                stampRenderers[i].enabled = true;
                stampRenderers[i].alpha = 1.0f;
                stampTransforms[i].localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // 'O' gives the checked sprite, and any other character gives the crossed one.
                stampRenderers[i].sprite2D = profit.oldSequence[i] == 'O' ? checkedSprite : crossedSprite;
                // Ends one past the last old day; if oldSequence is empty it stays at zero.
                dayIndex = i + 1;
            } else {
                // The stamp starts invisible and at scale 1.5, so once ShowNextDay enables it,
                // UpdateView animates it in.
                stampRenderers[i].enabled = false;
                stampRenderers[i].alpha = 0.0f;
                stampTransforms[i].localScale = new Vector3(1.5f, 1.5f, 1.0f);
                if (i < profit.newSequence.Length) {
                    stampRenderers[i].sprite2D = profit.newSequence[i] == 'O' ? checkedSprite : crossedSprite;
                } else {
                    stampRenderers[i].sprite2D = null;
                }
            }
        }
    }

    public void ShowNextDay()
    {
        if (dayIndex < stampRenderers.Length) {
            stampRenderers[dayIndex].enabled = true;
        }
        dayIndex++;

        // With 7 stamps and an oldSequence of length 5, dayIndex starts at 5, and the second
        // ShowNextDay call brings it to 7 and completes the view. If oldSequence fills every
        // stamp, one more call is still needed.
        if (dayIndex >= stampRenderers.Length) {
            animationCompleted = true;
        }
    }

    private void PlaySoundEffect()
    {
        SoundEffectPlayer.instance.PlayNewSongSfx();
    }

    public override bool CanDismiss()
    {
        return animationCompleted;
    }
}
