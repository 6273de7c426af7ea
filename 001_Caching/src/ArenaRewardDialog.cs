/*
 * Shows a list of rewards one at a time under an Animator. The next button fires a "next" or
 * "dismiss" trigger, and the animation then calls back into OnSwitchReady to show the next reward
 * or into OnDismissAnimationCompleted to destroy the dialog. SetRewards must run before either
 * button or callback, since both read the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaRewardDialog : Dialog
{
    public UI2DSprite currencyRenderer;
    public UILabel amountLabel;
    public UI2DSprite coverRenderer;
    public Sprite coinSprite;
    public Sprite stardustSprite;

    /// <summary>
    /// Index of the reward now shown. It starts at 0 and only OnSwitchReady advances it.
    /// </summary>
    int currentIndex;
    List<Reward> rewards;

    public void SetRewards(List<Reward> rewards)
    {
        this.rewards = rewards;
    }

    public void OnNextButtonPressed()
    {
        // Dismiss once the shown reward is the last one: with 3 rewards, at index 2, 2 + 1 >= 3
        // picks "dismiss".
        if (currentIndex + 1 >= rewards.Count)
        {
            GetComponent<Animator>().SetTrigger("dismiss");
        }
        else
        {
            GetComponent<Animator>().SetTrigger("next");
        }
    }

    public void OnSwitchReady()
    {
        currentIndex++;

        // Index 0 is never shown here, since the increment comes first. Song and Item rewards show
        // a cover image from a cache, while Coin and Stardust show a currency sprite with param as
        // the amount. Any other type leaves the view unchanged.
        Reward nextReward = rewards[currentIndex];
        if (nextReward.type == Reward.Type.Song)
        {
            currencyRenderer.enabled = false;
            amountLabel.enabled = false;
            coverRenderer.enabled = true;
            SongCoverCache.Request(nextReward.param, coverRenderer);
        }
        else if (nextReward.type == Reward.Type.Item)
        {
            currencyRenderer.enabled = false;
            amountLabel.enabled = false;
            coverRenderer.enabled = true;
            ItemIconCache.Request(nextReward.param, coverRenderer);
        }
        else if (nextReward.type == Reward.Type.Coin)
        {
            currencyRenderer.enabled = true;
            currencyRenderer.sprite2D = coinSprite;
            amountLabel.enabled = true;
            coverRenderer.enabled = false;
            amountLabel.text = nextReward.param.ToString();
        }
        else if (nextReward.type == Reward.Type.Stardust)
        {
            currencyRenderer.enabled = true;
            currencyRenderer.sprite2D = stardustSprite;
            amountLabel.enabled = true;
            coverRenderer.enabled = false;
            amountLabel.text = nextReward.param.ToString();
        }
    }

    public void OnDismissAnimationCompleted()
    {
        // The destroy is deferred 0.1 s and found by method name, so renaming
        // OnDismissAnimationCompletedDelayed breaks this call without a compile error.
        Invoke("OnDismissAnimationCompletedDelayed", 0.1f);
    }

    public void OnDismissAnimationCompletedDelayed()
    {
        Destroy(gameObject);
    }
}
