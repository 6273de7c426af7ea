/*
 * Walks a list of reward summaries one at a time and binds each to the reused view that matches
 * its exact runtime type. The animator calls RequestNextView whenever the previous view has slid
 * out. A null result tells the animator the list is used up, and the dialog collapses.
 * currentIndex only moves forward, so each summary is offered once. The next button only asks the
 * animator for a switch, and the sound plays only when that request is accepted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProfitSummaryDialog : Dialog
{
	public ProfitSummaryDialogAnimator animator;

	public List<ProfitSummary> profits;

	public ProfitSummaryDialogExpView expView;

	public ProfitSummaryDialogUnlockPointView unlockPointView;

	public ProfitSummaryDialogExtremeUnlockPointView extremeUnlockPointView;

	public ProfitSummaryDialogMissionView missionView;

	public ProfitSummaryDialogSongView songView;

	public ProfitSummaryDialogItemView itemView;

	public ProfitSummaryDialogStaminaView staminaView;

	public ProfitSummaryDialogTextView textView;

	public ProfitSummaryDialogCollectibleView collectibleView;

	public ProfitSummaryDialogFirstSevenDayAttendanceView firstSevenDayAttendanceView;

	public ProfitSummaryDialogCurrencyView currencyView;

	public ProfitSummaryDialogImageView imageView;

	/// <summary>
	/// Position of the next entry in profits; it is never reset here.
	/// </summary>
	private int currentIndex;

	public void OnNextButtonPressed()
	{
		// The animator refuses while a switch is running or while the current view cannot be
		// dismissed, and the press is then silent.
		if (!animator.RequestSwitch())
		{
			return;
		}
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
	}

	public ProfitSummaryDialogView RequestNextView()
	{
		if (profits == null)
		{
			return null;
		}
		// Past the end, or on an empty list, null signals that there is nothing left to show.
		if (profits.Count <= currentIndex)
		{
			return null;
		}
		ProfitSummary profitSummary = profits[currentIndex];
		// The cursor advances before dispatch, so the recursive skip below moves on instead of
		// looping on the same entry.
		currentIndex++;
		// The exact type comparison means a subclass of a listed summary type matches no branch
		// and is skipped.
		if (profitSummary.GetType() == typeof(ExpProfitSummary))
		{
			expView.profit = (ExpProfitSummary)profitSummary;
			// The exp view is reused, so its playing and level-up flags are cleared here; the
			// animator sets playing again once the slide-in settles.
			expView.Reset();
			expView.playing = false;
			expView.levelUpShown = false;
			return expView;
		}
		if (profitSummary.GetType() == typeof(UnlockPointProfitSummary))
		{
			unlockPointView.profit = (UnlockPointProfitSummary)profitSummary;
			unlockPointView.Reset();
			return unlockPointView;
		}
		if (profitSummary.GetType() == typeof(ExtremeUnlockPointProfitSummary))
		{
			extremeUnlockPointView.profit = (ExtremeUnlockPointProfitSummary)profitSummary;
			extremeUnlockPointView.Reset();
			return extremeUnlockPointView;
		}
		if (profitSummary.GetType() == typeof(MissionProfitSummary))
		{
			missionView.profit = (MissionProfitSummary)profitSummary;
			missionView.Reset();
			return missionView;
		}
		if (profitSummary.GetType() == typeof(SongProfitSummary))
		{
			songView.profit = (SongProfitSummary)profitSummary;
			songView.Reset();
			return songView;
		}
		if (profitSummary.GetType() == typeof(ItemProfitSummary))
		{
			itemView.profit = (ItemProfitSummary)profitSummary;
			itemView.Reset();
			return itemView;
		}
		if (profitSummary.GetType() == typeof(StaminaProfitSummary))
		{
			staminaView.profit = (StaminaProfitSummary)profitSummary;
			staminaView.Reset();
			return staminaView;
		}
		if (profitSummary.GetType() == typeof(TextProfitSummary))
		{
			textView.profit = (TextProfitSummary)profitSummary;
			textView.Reset();
			return textView;
		}
		if (profitSummary.GetType() == typeof(CollectibleProfitSummary))
		{
			collectibleView.profit = (CollectibleProfitSummary)profitSummary;
			collectibleView.Reset();
			return collectibleView;
		}
		if (profitSummary.GetType() == typeof(FirstSevenDayAttendanceProfitSummary))
		{
			firstSevenDayAttendanceView.profit = (FirstSevenDayAttendanceProfitSummary)profitSummary;
			firstSevenDayAttendanceView.Reset();
			return firstSevenDayAttendanceView;
		}
		if (profitSummary.GetType() == typeof(CurrencyProfitSummary))
		{
			currencyView.profit = (CurrencyProfitSummary)profitSummary;
			currencyView.Reset();
			return currencyView;
		}
		if (profitSummary.GetType() == typeof(ImageProfitSummary))
		{
			imageView.profit = (ImageProfitSummary)profitSummary;
			imageView.Reset();
			return imageView;
		}
		// An unmatched summary is skipped by recursing once per entry: with [unknown, Exp] at
		// index 0, the exp view is returned and the index ends at 2.
		return RequestNextView();
	}
}
