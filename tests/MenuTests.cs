// The menu from the program's start, entered as the title flow does, with typed
// commands against the game server's stand-in (signed requests are answered for its session account).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test enters the menu through GameRun, sometimes editing the server seed first. It then
/// drives the UI with typed commands and compares the client's globals with GameServer state.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// Account 1000 is the one whose server state the assertions compare with
	/// GlobalVariables.player.
	/// </summary>
	static GameServer.Account Account() { return GameServer.Server.State.FindAccount(1000); }

	static List<int> ShownSongs()
	{
		// Items are ordered top row first, then left to right, using the key -y*10 + x. For
		// example, an item at y=100, x=0 (key -1000) comes before one at y=0, x=50 (key 50). This
		// holds only while x spans less than ten times the row spacing.
		return Engine.FindAll<MenuSceneSongItem>().OrderBy(i => -i.transform.localPosition.y * 10 + i.transform.localPosition.x).Select(i => i.songMetaData.id).ToList();
	}

	/// The casual set's random join: it first offers the unlocked songs' missing files, then joins.
	static void JoinRandom(GameRun run)
	{
		// The positive press accepts the files offer, and the 6 s wait covers that step before the
		// second join press.
		run.Do("press MenuSceneCasualUISet.OnJoinRandomButtonPressed", "wait 1", "press ConfirmDialog.OnPositiveButtonPressed", "wait 6",
			"press MenuSceneCasualUISet.OnJoinRandomButtonPressed", "wait 3");
	}

	static void OpenSong(GameRun run, int songId)
	{
		// The item's handler is called directly. Single throws unless exactly one shown item has
		// the id.
		Engine.FindAll<MenuSceneSongItem>().Single(i => i.songMetaData.id == songId).OnButtonPressed();
		run.Do("wait 3");
	}

	[Fact]
	public void EnteringShowsNewsAndTheInitProfitsThenTheModeSetLeadsToTheCasualSetAndBack()
	{
		using (var run = GameRun.EnterMenu())
		{
			// Entering loads exactly one web page, the news page.
			Assert.EndsWith("/news", UniWebView.LoadedUrls.Single());
			Assert.Equal("Welcome back, Player!", ((UILabel)run.Show("ProfitSummaryDialog.textView.label")).text);
			Assert.False(MenuSceneDialogChainOnEnter.completed);
			// The completed flag is false before CloseChain dismisses the entry dialogs and true
			// after.
			run.CloseChain();
			Assert.True(MenuSceneDialogChainOnEnter.completed);
			Assert.Empty(Engine.FindAll<ProfitSummaryDialog>());

			run.Do("press MenuSceneModeUISet.OnCasualButtonPressed", "wait 3");
			Assert.Equal(MenuScene.State.Casual, MenuScene.instance.state);
			Assert.False(MenuSceneUI.instance.modeUISet.gameObject.activeSelf);
			// The casual set's title is read back as its key string.
			Assert.Equal("setting_casual_player_top_title_description", ((UILabel)run.Show("MenuSceneUISetManager.uiSetTitleLabel")).text);

			// Back from the casual set returns the state to Mode and shows the mode set again.
			run.Do("press MenuSceneUI.OnBackButtonPressed", "wait 3");
			Assert.Equal(MenuScene.State.Mode, MenuScene.instance.state);
			Assert.True(MenuSceneUI.instance.modeUISet.gameObject.activeSelf);
			Assert.False(MenuSceneUI.instance.casualUISet.gameObject.activeSelf);
		}
	}

	[Fact]
	public void HeartbeatBringsTheServersPlayerAndMail()
	{
		// The seed empties the mails, so the button starts without its mail mark.
		using (var run = GameRun.EnterMenu(s => s.FindAccount(1000).Mails.Clear()))
		{
			run.CloseChain();
			Assert.False((bool)run.Show("MenuSceneMailButtonHolder.hasMail"));
			// These change only the server's state, and the client sees them only after it asks
			// the server again.
			Account().Coin = 777;
			Account().Mails.Add(new GameServer.MailState { Id = 1, Detail = "news", AttachType = "Coin", AttachInt = 5 });

			// The 31 s of frames give the menu time to poll the server. The coin, mail and mail
			// mark checked after this all come from that answer.
			run.Do("wait 31");

			Assert.Equal(777, GlobalVariables.player.coin);
			Assert.Equal("news", GlobalVariables.mails.Single().content);
			Assert.True((bool)run.Show("MenuSceneMailButtonHolder.hasMail"));
			Assert.Equal("#1", ((UILabel)run.Show("MenuSceneUI.rankingLabel")).text);
		}
	}

	[Fact]
	public void ReadingTheMailClosesItAndCountsItsCoins()
	{
		using (var run = GameRun.EnterMenu())
		{
			run.CloseChain();
			int coin = Account().Coin;
			run.Do("press MenuSceneMailButtonHolder.OnMailButtonPressed", "wait 1");
			// The default seed's mail has this text and carries 100 coins.
			Assert.Equal("Welcome! Here are 100 coins.", ((UILabel)run.Show("OkDialog.label")).text);

			// Dismissing the mail claims it. The first Next shows the coin line, and the last Next
			// moves past it.
			run.Do("press OkDialog.OnDismissButtonPressed", "wait 3", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			Assert.Equal("+100", ((UILabel)run.Show("ProfitSummaryDialog.currencyView.incrementLabel")).text);
			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");

			// Afterwards server and client agree: the mail is gone on both, and both coin counts
			// and the bottom label have risen by 100.
			Assert.Empty(Account().Mails);
			Assert.Equal(coin + 100, Account().Coin);
			Assert.Equal(coin + 100, GlobalVariables.player.coin);
			Assert.Empty(GlobalVariables.mails);
			Assert.False((bool)run.Show("MenuSceneMailButtonHolder.hasMail"));
			Assert.Equal("" + (coin + 100), ((UILabel)run.Show("MenuSceneBottomPanel.coinLabel")).text);
		}
	}

	[Fact]
	public void ASongMailsSummaryClosesAndItsDismissRefreshesTheSongList()
	{
		// The seed replaces the first mail with one carrying song 3.
		using (var run = GameRun.EnterMenu(s => s.FindAccount(1000).Mails[0] = new GameServer.MailState { Id = 1, Detail = "a song", AttachType = "Song", AttachInt = 3 }))
		{
			run.CloseChain();
			run.Do("press MenuSceneModeUISet.OnCasualButtonPressed", "wait 3");
			// Before the mail is read, song 3 is listed last.
			Assert.Equal(new List<int> { 2, 1, 3 }, ShownSongs());
			run.Do("press MenuSceneMailButtonHolder.OnMailButtonPressed", "wait 1", "press OkDialog.OnDismissButtonPressed", "wait 3",
				"press ProfitSummaryDialog.OnNextButtonPressed", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			Assert.Empty(Engine.FindAll<ProfitSummaryDialog>());
			Assert.Empty(GlobalVariables.mails);
			// The summary's dismiss action lists the casual set's songs again, the new song first.
			Assert.Equal(new List<int> { 3, 2, 1 }, ShownSongs());
		}
	}

	[Fact]
	public void TheInitRecommendationToReplenishIsAcceptedAndFillsStamina()
	{
		using (var run = GameRun.EnterMenu(s => s.FindAccount(1000).Stamina = 0))
		{
			run.CloseChain();
			// The type string is compared exactly as the server sends it.
			Assert.Equal("Time to replenisht", Engine.FindAll<ReplenishStaminaRecommendationDialog>().Single().recommendation.type);
			int diamond = Account().Diamond;

			run.Do("press ReplenishStaminaRecommendationDialog.OnPositiveButtonPressed", "wait 3");

			// Accepting costs 10 diamonds and sets stamina to 10 on both server and client.
			Assert.Equal(10, Account().Stamina);
			Assert.Equal(diamond - 10, Account().Diamond);
			Assert.Equal(10, GlobalVariables.player.Stamina);
			// The refill's result is shown as one profit summary.
			Assert.Single(Engine.FindAll<ProfitSummaryDialog>());
		}
	}

	[Fact]
	public void JoiningWithoutStaminaOffersTheRefillInstead()
	{
		using (var run = GameRun.EnterMenu(s => s.FindAccount(1000).Stamina = 0))
		{
			run.CloseChain();
			// The entry's refill offer is declined first, so the dialog found after joining is a
			// new one.
			run.Do("press ReplenishStaminaRecommendationDialog.OnNegativeButtonPressed", "wait 2",
				"press MenuSceneModeUISet.OnCasualButtonPressed", "wait 3");
			JoinRandom(run);
			// With no stamina, the join opens no match panel.
			Assert.Empty(Engine.FindAll<MenuSceneMatchPanel>());
			Assert.Single(Engine.FindAll<ReplenishStaminaRecommendationDialog>());

			run.Do("press ReplenishStaminaRecommendationDialog.OnPositiveButtonPressed", "wait 3");

			Assert.Equal(10, Account().Stamina);
			Assert.Equal(10, GlobalVariables.player.Stamina);
			// That summary holds exactly one stamina line.
			Assert.Single(Engine.FindAll<ProfitSummaryDialog>().Single().profits.OfType<StaminaProfitSummary>());
		}
	}

	[Fact]
	public void NewsAndRankingOpenTheirPagesAndThePanelShowsTheTopThree()
	{
		using (var run = GameRun.EnterMenu())
		{
			run.CloseChain();
			// These are the ranking panel's three names, in the order shown.
			Assert.Equal(new[] { "Player", "Robot", "Friend" }, Engine.FindAll<RankingPanelItem>().Select(i => i.nameLabel.text));

			run.Do("press MenuSceneUI.OnRankingPressed", "wait 1", "press WebViewScreen.OnCloseButtonPressed", "wait 1",
				"press MenuSceneUI.OnNewsButtonPressed", "wait 1", "press WebViewScreen.OnCloseButtonPressed", "wait 1");

			// Each loaded URL is reduced to its last path segment, so ".../ranking" gives
			// "ranking". The first "news" is the page loaded on entering.
			Assert.Equal(new[] { "news", "ranking", "news" }, UniWebView.LoadedUrls.Select(u => u.Substring(u.LastIndexOf('/') + 1)));
			// Each close removed its web view screen.
			Assert.Empty(Engine.FindAll<WebViewScreen>());
		}
	}

	[Fact]
	public void SongsSortedWithTheBookmarkedFirst()
	{
		using (var run = GameRun.EnterMenu())
		{
			run.CloseChain();
			run.Do("press MenuSceneModeUISet.OnCasualButtonPressed", "wait 3");
			Assert.Equal(new[] { 2, 1, 3 }, ShownSongs());

			OpenSong(run, 1);
			// The bookmark is toggled in the difficulty panel, and the back press returns to the
			// list, now rebuilt with song 1 first.
			run.Do("press MenuSceneDifficultyPanel.ToggleBookmark", "press MenuSceneDifficultyPanel.HandleBackButton", "wait 2");
			Assert.True(GlobalVariables.IsSongBookmarked(1));
			Assert.Equal(new[] { 1, 2, 3 }, ShownSongs());
			Assert.Equal(ShownSongs(), SongSortingHelper.EvaluateSortedSongMetaList().Select(m => m.id));

		}
	}

	[Fact]
	public void ARandomJoinWaitsInARoomWithTheSkipHidden()
	{
		using (var run = GameRun.EnterMenu())
		{
			run.CloseChain();
			// The play recommendation is declined first, so the join runs from the casual set.
			run.Do("press PlayRecommendationDialog.OnNegativeButtonPressed", "wait 2", "press MenuSceneModeUISet.OnCasualButtonPressed", "wait 3");
			JoinRandom(run);
			Assert.Equal(MenuSceneMatchPanel.State.Waiting, run.Show("MenuSceneMatchPanel.state"));
			Assert.NotNull(PhotonNetwork.room);
			Assert.False(Engine.FindAll<MenuSceneMatchPanel>().Single().skipButton.gameObject.activeSelf);
		}
	}

	[Fact]
	public void TheRecommendedMatchsSkipCreatesAndStartsAPlayAndLoadsTheGameScene()
	{
		using (var run = GameRun.IntoPlay())
		{
			var play = GameServer.Server.State.Plays.Last();
			Assert.Equal(play.Id, GlobalVariables.play.id);
			// The server's play row records song 1 at difficulty 0 (Easy, as the scene's song
			// below shows), casual mode, started and not multiplayer.
			Assert.Equal((1, 0, "casual", true, false), (play.SongId, play.Difficulty, play.GameMode, play.Started, play.Multiplayer));
			Assert.Equal(9, Account().Stamina);
			Assert.Equal((1, Song.Difficulty.Easy), (SceneParameters.Game.song.metaData.id, SceneParameters.Game.song.difficulty));
			Assert.Equal("song_1_audio", SceneParameters.Game.audioClip.name);
			Assert.Equal(3, SceneParameters.Game.backgroundSprites.Length);
			// The match panel state handed to the game scene records a single-player match.
			Assert.Equal(false, SceneParameters.Game.matchPanelStates["isMultiplayer"]);
		}
	}

	[Fact]
	public void SettingsChangeMusicAndEffectVolumeAndLanguageAndTheGameReadsThemBack()
	{
		using (var run = GameRun.EnterMenu())
		{
			run.CloseChain();
			// Each slide sets a slider's value, and the press after it runs that slider's change
			// handler. Two dismiss presses follow the language choice before the settings panel is
			// gone.
			run.Do("press MenuSceneUI.OnSettingsButtonPressed", "wait 1", "press MenuSceneSettingsPanel.OnVolumeButtonPressed",
				"slide MenuSceneSettingsPanel.musicVolumeSlider 0.3", "press MenuSceneSettingsPanel.OnMusicVolumeSliderValueChanged",
				"slide MenuSceneSettingsPanel.soundVolumeSlider 0.45", "press MenuSceneSettingsPanel.OnSoundVolumeSliderValueChanged",
				"press MenuSceneSettingsPanel.OnLanguageButtonPressed", "press MenuSceneSettingsPanel.OnJapaneseButtonPressed",
				"press MenuSceneSettingsPanel.OnDismissButtonPressed", "press MenuSceneSettingsPanel.OnDismissButtonPressed", "wait 1");
			Assert.True(MenuSceneUI.instance.panelManager.settingsPanel == null);
			// Volumes are compared to 3 decimal places.
			Assert.Equal(0.3f, MenuSceneMusicPlayer.instance.source.volume, 3);
			Assert.Equal(0.45f, SoundEffectPlayer.instance.GetComponent<AudioSource>().volume, 3);
			Assert.Equal(GlobalVariables.Language.Jpn, GlobalVariables.language);

			// The game reads them back as it starts again over the same data.
			GlobalVariables.language = GlobalVariables.Language.Eng;
			// Language is switched back to English just before the reset, so reading Japanese
			// after the restart shows it came from the stored data. The scene builder is set again
			// before TitleScene loads.
			Engine.Reset();
			Engine.SceneBuilder = SceneFiles.Build;
			Engine.LoadScene("TitleScene");
			// The tap starts the title flow, and 10 s carry it into the menu before settings open.
			run.Do("wait 1", "press TitleSceneTapToPlayPanel.OnPressed", "wait 10", "press MenuSceneUI.OnSettingsButtonPressed", "wait 1");
			Assert.Equal(GlobalVariables.Language.Jpn, GlobalVariables.language);
			Assert.Equal(0.3f, MenuSceneMusicPlayer.instance.source.volume, 3);
			Assert.Equal(0.45f, SoundEffectPlayer.instance.GetComponent<AudioSource>().volume, 3);
			// The music volume of 0.3 is shown as "30%".
			Assert.Equal("30%", ((UILabel)run.Show("MenuSceneSettingsPanel.musicLabel")).text);
		}
	}
}
