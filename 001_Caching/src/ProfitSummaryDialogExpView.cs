/*
 * Animates experience gain one level at a time. Reset starts from the initial level and exp, and
 * UpdateView fills the bar from localFromExp toward localToExp by playProgress. Reaching the level
 * threshold raises the level-up animator flag. OnLevelUpAnimationStarted then moves to the next
 * level through ResetForLevel. Completion is flagged only when no level-up is playing and the
 * shown exp has reached expFinal.
 */
using UnityEngine;

public class ProfitSummaryDialogExpView : ProfitSummaryDialogView
{
	public ExpProfitSummary profit;

	public UILabel levelLabel;

	public ExpDisplay expDisplay;

	public bool levelUpShown;

	public float playProgress;

	public int localLevel;

	public int localFromExp;

	public int localToExp;

	public int localLevelExp;

	public int localLevelUpExp;

	private Animator animator;

	private int lastExp;

	public bool animationCompleted;

	public bool levelUpAnimationPlaying;

	public override void Reset()
	{
		base.Reset();
		localFromExp = profit.expInitial;
		localLevel = profit.levelInitial;
		localLevelExp = profit.levelInfos[localLevel].currentLevelExp;
		localLevelUpExp = profit.levelInfos[localLevel].nextLevelExp;
		// Each pass stops at whichever comes first, the level threshold or the final exp. With the
		// next level at 100 and a final of 130, this pass stops at 100; the next pass then runs
		// from that level's base exp up to 130.
		localToExp = Mathf.Min(localLevelUpExp, profit.expFinal);
		lastExp = localFromExp;
		animator = GetComponent<Animator>();
		levelUpAnimationPlaying = false;
		animationCompleted = false;
	}

	private void ResetForLevel()
	{
		localLevel++;
		localFromExp = profit.levelInfos[localLevel].currentLevelExp;
		localLevelUpExp = profit.levelInfos[localLevel].nextLevelExp;
		localLevelExp = profit.levelInfos[localLevel].currentLevelExp;
		localToExp = Mathf.Min(localLevelUpExp, profit.expFinal);
		playProgress = 0f;
	}

	protected override void UpdateView()
	{
		int expSpan = localToExp - localFromExp;
		// The cast truncates, so the shown exp reaches localToExp only when playProgress reaches
		// 1.
		int shownExp = localFromExp + (int)(expSpan * playProgress);
		animator.SetBool("coin_gained", value: true);
		if (lastExp != shownExp)
		{
			if (lastExp < shownExp)
			{
				SoundEffectPlayer.instance.PlayExpSfx();
			}
			lastExp = shownExp;
		}
		if (shownExp >= localLevelUpExp)
		{
			levelUpAnimationPlaying = true;
			animator.SetBool("level_up_appear", value: true);
		}
		else
		{
			animator.SetBool("level_up_appear", value: false);
		}
		levelLabel.text = "" + localLevel;
		expDisplay.SetValue(localLevelExp, shownExp, localLevelUpExp);
		if (!levelUpAnimationPlaying && shownExp >= profit.expFinal)
		{
			animationCompleted = true;
		}
	}

	private void OnLevelUpAnimationStarted()
	{
		ResetForLevel();
		SkyLogger.Log("Level Up animation started, playing again.");
	}

	private void OnLevelSfxRequested()
	{
		SoundEffectPlayer.instance.PlayAccomplishedSfx();
	}

	private void OnLevelUpAnimationEnded()
	{
		levelUpAnimationPlaying = false;
	}

	public override bool CanDismiss()
	{
		return animationCompleted;
	}
}
