// Dialogs opened through DialogCreator in a started scene, pressed with typed commands.
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own GameRun on TitleScene, opens dialogs through DialogCreator, drives them
/// with typed press and wait commands, and disposes the run at the end.
/// </summary>
public class DialogTests
{
	[Fact]
	public void DialogsRunTheirActionOnceAndTheBackButtonReachesTheTopOne()
	{
		using (var run = new GameRun("TitleScene"))
		{
			// The dialog actions increment these counters, so each assertion shows how often each
			// action ran.
			int yes = 0, no = 0, ok = 0;
			DialogCreator.instance.CreateConfirmDialog("sure?", () => yes++, () => no++);
			// The negative press comes after the positive press has already closed the dialog, so
			// only yes is counted. The last wait lets the close finish before the dialog list is
			// checked.
			run.Do("wait 0.5", "press ConfirmDialog.OnPositiveButtonPressed", "press ConfirmDialog.OnNegativeButtonPressed", "wait 1");
			Assert.Equal((1, 0), (yes, no));
			Assert.Empty(Engine.FindAll<ConfirmDialog>());

			DialogCreator.instance.CreateConfirmDialog("below", () => yes++, () => no++);
			// The ok dialog opens after the confirm one and so sits above it, as the label read
			// below shows.
			DialogCreator.instance.CreateOkDialog("top", () => ok++);
			run.Do("wait 1");
			Assert.Equal("top", ((UILabel)run.Show("OkDialog.label")).text);
			// True means a dialog took the back press. On the ok dialog this runs its action, as
			// ok reaching 1 shows.
			Assert.True(DialogCreator.instance.HandleBackButton());
			run.Do("wait 1");
			Assert.Equal(1, ok);
			Assert.Single(Engine.FindAll<ConfirmDialog>());

			// Backing out of a confirm dialog makes no choice.
			Assert.True(DialogCreator.instance.HandleBackButton());
			run.Do("wait 1");
			Assert.Equal((1, 0, 1), (yes, no, ok));
			// With no dialog left, the back press returns false and the click blocker is inactive
			// again.
			Assert.False(DialogCreator.instance.HandleBackButton());
			Assert.False(DialogCreator.instance.clickBlocker.gameObject.activeSelf);
			// Engine.Exceptions gathers what the frames threw, so an empty list means the whole
			// dialog flow threw nothing.
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void ProfitSummaryDialogShowsEachSummaryInItsViewThenCloses()
	{
		using (var run = new GameRun("TitleScene"))
		{
			var json = JSON.Parse("[{\"type\":\"Coin\",\"coinInitial\":100,\"coinFinal\":250},{\"type\":\"Stamina\",\"maxStamina\":60,\"stamina\":20,\"staminaFinal\":60},"
				+ "{\"type\":\"Nothing\"},{\"type\":\"Text\",\"text270350\":\"welcome\"}]");
			// Entries for which CreateFromJson returns null are left out of the list.
			var profits = new List<ProfitSummary>();
			for (int i = 0; i < json.Count; i++)
			{
				var profit = ProfitSummary.CreateFromJson(json[i]);
				if (profit != null) profits.Add(profit);
			}
			int closed = 0;
			DialogCreator.instance.CreateProfitSummaryDialog(profits, () => closed++);

			run.Do("wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			// 250 is coinFinal, and +150 is coinFinal minus coinInitial (250 - 100).
			Assert.Equal("250", ((UILabel)run.Show("ProfitSummaryDialog.currencyView.mainLabel")).text);
			Assert.Equal("+150", ((UILabel)run.Show("ProfitSummaryDialog.currencyView.incrementLabel")).text);
			Assert.Equal("profit_summary_next", ((UILabel)run.Show("ProfitSummaryDialogAnimator.nextLabel")).text);

			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			// The stamina view ends on staminaFinal, 60.
			Assert.Equal(60, run.Show("ProfitSummaryDialog.staminaView.display.value"));

			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			// The third press already shows the text view, so the Nothing entry gets no view of
			// its own.
			Assert.Equal("welcome", ((UILabel)run.Show("ProfitSummaryDialog.textView.label")).text);
			Assert.Equal(0, closed);

			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			// The dialog closes and runs its action once, only on the press after the last view.
			Assert.Equal(1, closed);
			Assert.Empty(Engine.FindAll<ProfitSummaryDialog>());
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void ProfitSummaryNextPressedAsSoonAsTheViewIsReadyStillSlidesToTheNextView()
	{
		using (var run = new GameRun("TitleScene"))
		{
			var profits = new List<ProfitSummary> { ProfitSummary.CreateFromJson(JSON.Parse("{\"type\":\"Coin\",\"coinInitial\":100,\"coinFinal\":250}")),
				ProfitSummary.CreateFromJson(JSON.Parse("{\"type\":\"Text\",\"text270350\":\"welcome\"}")) };
			// The close action is null here, and the views still advance without it.
			DialogCreator.instance.CreateProfitSummaryDialog(profits, null);
			run.Do("wait 2", "press ProfitSummaryDialog.OnNextButtonPressed");
			// Pressed on the first frame the coin view is ready (its arrow shows).
			Assert.True(Engine.RunUntil(() => !(bool)run.Show("ProfitSummaryDialogAnimator.switching"), 3f));
			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			// The text view being shown proves that the press made with no wait still slid on.
			Assert.Equal("welcome", ((UILabel)run.Show("ProfitSummaryDialog.textView.label")).text);
		}
	}
}
