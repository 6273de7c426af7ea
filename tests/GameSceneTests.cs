// A play, a resign, a match cancelled when the opponent never enters, and the result shown and
// dismissed through the profit summary: from TitleScene through the menu's recommended
// play (song 1, Easy) with the game server's stand-in.
using System.Linq;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
	static void RunUntilAudio(double time)
	{
		Assert.True(Engine.RunUntil(() => Engine.FindAll<MusicManager>().Any(m => m.audioTime >= time), 15f));
	}

	[Fact]
	public void APlayIsJudgedSubmittedAndItsVerdictReachesTheResultSceneWhichDismissesToTheMenu()
	{
		// The signed submission's counts reach the server's stand-in only as GAME_SERVER_PARAMS would give them.
		using (var run = GameRun.IntoPlay(s => { s.MissingParams["perfect"] = "6"; s.MissingParams["great"] = "1"; s.MissingParams["good"] = "1"; s.MissingParams["combo"] = "8"; }))
		{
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
			Assert.True(GameServer.Server.State.Plays.Last().Submitted);
			Assert.Equal(1, SceneParameters.Result.verdict.songId);
			Assert.NotEmpty(SceneParameters.Result.profitSummaries);
			run.Do("wait 8");
			var ticker = Engine.FindAll<ResultSceneOwnPlayerPanel>().First().ticker;
			Assert.Equal("6", ticker.perfectLabel.text);
			Assert.Equal("8", ticker.maxComboLabel.text);
			Assert.True(Engine.FindAll<ResultSceneUI2>().First().dismissPanelObject.activeSelf);

			// Dismissed as the user would: the exp and mission views of the summary, then an interstitial, then the menu.
			int ads = GoogleMobileAds.Api.InterstitialAd.Shown.Count;
			run.Do("press ResultSceneUI2.OnDismissPanelPressed", "wait 2");
			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2",
				"press ProfitSummaryDialog.OnNextButtonPressed");
			Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "MenuScene", 5f));
			run.Do("wait 2");
			Assert.DoesNotContain(Engine.Exceptions, x => !(x is System.Net.Sockets.SocketException));
			Assert.Equal(ads + 1, GoogleMobileAds.Api.InterstitialAd.Shown.Count);
			Assert.Null(GlobalVariables.play);
		}
	}

	[Fact]
	public void APlayedSongShowsItsRankStampOnTheResult()
	{
		// 680 of 800 (85 %) is rank A; the signed submission's score reaches the server's stand-in only as GAME_SERVER_PARAMS would give it.
		using (var run = GameRun.IntoPlay(s => { s.MissingParams["score"] = "680"; s.MissingParams["max_score"] = "800"; }))
		{
			run.Do("press GameSceneUI.OnAutoButtonPressed");
			Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "ResultScene", 25f));
			run.Do("wait 8");
			var panel = Engine.FindAll<ResultSceneOwnPlayerPanel>().First();
			Assert.Same(panel.rankSpriteHolder.aSprite, panel.rankRenderer1.sprite2D);
			// The result's cameras fit its 2048x1152 layout to the 16:9 screen.
			var ui = Engine.FindAll<ResultSceneUI2>().Single();
			Assert.Equal((1f, 5.76f), (ui.uiCamera.orthographicSize, ui.mainCamera.orthographicSize));
		}
	}

	[Fact]
	public void ASongWhoseMetadataHasNoArtProfileStillStartsItsPlay()
	{
		using (var run = GameRun.IntoRecommendedMatch())
		{
			GlobalVariables.GetSongMetaData(1).artProfile = null;
			run.Do("press MenuSceneMatchPanel.OnSkipButtonPressed");
			Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "GameScene", 15f));
			Assert.True(Engine.RunUntil(() => GameSceneGameManager.instance.gameState == GameState.Playing, 15f));
			Assert.Equal(new Sprite[3], SceneParameters.Game.backgroundSprites);
		}
	}

	[Fact]
	public void ResigningAbandonsThePlayAndReturnsToTheMenu()
	{
		using (var run = GameRun.IntoPlay())
		{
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
		using (var run = GameRun.IntoRecommendedMatch(OtherPlayer.MatchParams))
		using (var other = new OtherPlayer())
		{
			other.Join(PhotonNetwork.room.name);
			Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "GameScene", 20f));
			var account = GameServer.Server.State.FindAccount(1000);
			int stamina = account.Stamina;
			run.Do("wait 3");
			var play = GameServer.Server.State.Plays.Last();
			Assert.True(play.Multiplayer);
			Assert.Empty(Engine.FindAll<OkDialog>());
			play.Entered -= 15;
			run.Do("wait 2", "press OkDialog.OnDismissButtonPressed");
			Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "MenuScene", 5f));
			Assert.True(play.Cancelled);
			Assert.Equal(stamina + 1, account.Stamina);
		}
	}

	[Fact]
	public void ThePlaysAnswerSoundIsHeardAtTheSettingsDefaultVolume()
	{
		using (var run = GameRun.IntoPlay())
		{
			Assert.Equal(0.7f, Engine.FindAll<GameSceneAnswerSoundManager>().Single().source.volume);
		}
	}
}
