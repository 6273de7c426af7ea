// J20 (a play), J22 (resign, and a match cancelled when the opponent never enters) and J23 (the
// result shown and dismissed through the profit summary): GameScene and ResultScene started through the
// engine stand-in with the game server's stand-in, the play created as the menu would.
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
	static void RunUntilAudio(double time)
	{
		Assert.True(Engine.RunUntil(() => Engine.FindAll<MusicManager>().Any(m => m.audioTime >= time), 15f));
	}

	[Fact]
	public void APlayIsJudgedSubmittedAndItsVerdictReachesTheResultScene()
	{
		using (var run = new GameRun())
		{
			SceneParameters.Game.song = null;
			Engine.LoadScene("GameScene");
			// Song 1, Easy: tap notes every 0.5 s from 2.0 s on lanes 0, 2, 0, 2... (4 buttons: lane 0 at the top).
			// Early, 0.1 s late and 0.19 s late: Perfect, Great, Good.
			RunUntilAudio(1.98);
			run.Do("touch 640 687");
			RunUntilAudio(2.6);
			run.Do("touch 640 33");
			RunUntilAudio(3.19);
			run.Do("touch 640 687", "press GameSceneUI.OnAutoButtonPressed");
			var counter = GameSceneGameManager.instance.scoreCounter;
			Assert.True(Engine.RunUntil(() => GameSceneGameManager.instance.gameState == GameState.Finished, 15f));
			var submitted = GameScene.instance.GetComponent<SubmitPlayLoader>();
			Assert.Equal(new[] { 6, 1, 1, 0, 8 }, new[] { submitted.perfectCount, submitted.greatCount, submitted.goodCount, submitted.missCount, submitted.maxCombo });
			Assert.Equal(counter.score, submitted.score);
			Assert.True(counter.score > 0 && counter.score < counter.maxScore);

			Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "ResultScene", 10f));
			var play = GameServer.Server.State.Plays.Last();
			Assert.True(play.Submitted);
			Assert.Equal(1, SceneParameters.Result.verdict.songId);
			Assert.NotEmpty(SceneParameters.Result.profitSummaries);

			// Dismissed as the user would: the exp and mission views of the summary, then an interstitial, then the menu.
			int ads = GoogleMobileAds.Api.InterstitialAd.Shown.Count;
			run.Do("wait 8", "press ResultSceneUI2.OnDismissPanelPressed", "wait 2");
			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2",
				"press ProfitSummaryDialog.OnNextButtonPressed");
			Assert.Empty(Engine.Exceptions);
			Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "MenuScene", 5f));
			Assert.Equal(ads + 1, GoogleMobileAds.Api.InterstitialAd.Shown.Count);
		}
	}

	[Fact]
	public void ResigningAbandonsThePlayAndReturnsToTheMenu()
	{
		using (var run = new GameRun())
		{
			SceneParameters.Game.song = null;
			Engine.LoadScene("GameScene");
			RunUntilAudio(1.0);
			run.Do("press GameSceneUI.OnBackButtonPressed", "press ConfirmDialog.OnPositiveButtonPressed", "wait 1");
			Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "MenuScene", 5f));
			var play = GameServer.Server.State.Plays.Last();
			Assert.True(play.Abandoned);
			Assert.False(play.Submitted);
			Assert.Null(SceneParameters.Game.audioClip);
		}
	}

	[Fact]
	public void AMatchWhoseOpponentHasNotEnteredIn15SecondsIsCancelledAndGoesBackToTheMenu()
	{
		using (var run = new GameRun())
		{
			MenuStartedAPlay.Start(1, Song.Difficulty.Easy, 1001);
			var account = GameServer.Server.State.FindAccount(1000);
			int stamina = account.Stamina;
			Engine.LoadScene("GameScene");
			run.Do("wait 3");
			var play = GameServer.Server.State.Plays.Last();
			Assert.Empty(Engine.FindAll<OkDialog>());
			play.Entered -= 15;
			run.Do("wait 2", "press OkDialog.OnDismissButtonPressed");
			Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "MenuScene", 5f));
			Assert.True(play.Cancelled);
			Assert.Equal(stamina + 1, account.Stamina);
			SceneParameters.Game.song = null;
		}
	}

	[Fact]
	public void TheResultSceneShowsTheVerdictAndDismissesToTheMenu()
	{
		using (var run = new GameRun())
		{
			MenuStartedAPlay.Start(1, Song.Difficulty.Easy);
			SceneParameters.Result.verdict = Verdict.CreateFromJson(JSON.Parse(
				"{\"song_id\":1,\"difficulty\":0,\"own_perfect_count\":5,\"own_great_count\":2,\"own_good_count\":0,\"own_miss_count\":1," +
				"\"own_percentage\":80.5,\"own_max_combo\":7,\"own_win\":true,\"versus\":false,\"foe_percentage\":50}"));
			SceneParameters.Result.profitSummaries = new System.Collections.Generic.List<ProfitSummary>();
			Engine.LoadScene("ResultScene");
			run.Do("wait 8");
			var ticker = Engine.FindAll<ResultSceneOwnPlayerPanel>().First().ticker;
			Assert.Equal("5", ticker.perfectLabel.text);
			Assert.Equal("7", ticker.maxComboLabel.text);
			Assert.True(Engine.FindAll<ResultSceneUI2>().First().dismissPanelObject.activeSelf);

			run.Do("press ResultSceneUI2.OnProfitSummaryDialogDismissed");
			Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "MenuScene", 5f));
			Assert.Null(GlobalVariables.play);
		}
	}
}
