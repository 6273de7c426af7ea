/*
 * Presents a song reward. Reset requests the cover, shows the new badge only when profit.isNew is
 * true, and clears the flags. UpdateView starts the animator once playing is true, and
 * OnAnimationCompleted allows dismissal and clears the start flag.
 */
using UnityEngine;

public class ProfitSummaryDialogSongView : ProfitSummaryDialogView
{
    public SongProfitSummary profit;
    public UI2DSprite        coverRenderer;
    public UI2DSprite        overlayRenderer;
    public UI2DSprite        newRenderer;
    public AwardScreen       awardScreen;

    public bool shown;
    public bool animationCompleted;

    protected override void UpdateView()
    {
        if (playing) {
            GetComponent<Animator>().SetBool("animationStarted", true);
        }
    }

    public override void Reset()
    {
        // While playing is false, UpdateView leaves the animator idle.
        playing = false;
        shown = false;
        GetComponent<Animator>().SetBool("animationStarted", false);

        SongCoverCache.Request(profit.songId, coverRenderer);
        ((UIWidget) newRenderer).gameObject.SetActive(profit.isNew);
        animationCompleted = false;
    }

    public void OnAnimationCompleted()
    {
        animationCompleted = true;
        GetComponent<Animator>().SetBool("animationStarted", false);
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
