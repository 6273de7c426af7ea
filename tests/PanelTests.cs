// J4, J5, J14, J26, J28-J34: the menu's panels from the program's start with typed commands against
// the game server's stand-in (a signed request's missing parameters come from the seed's MissingParams).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PanelTests
{
	static readonly string[] ToMenu = { "wait 1", "press TitleSceneTapToPlayPanel.OnPressed", "wait 10" };

	static GameRun Menu(params string[] missing)
	{
		var run = new GameRun("TitleScene", s => { foreach (var p in missing) s.MissingParams[p.Split('=')[0]] = p.Split('=')[1]; });
		run.Do(ToMenu);
		Assert.Equal("MenuScene", Application.loadedLevelName);
		// The on-enter chain: the news page (once a run), the greeting and the calibration prompt.
		if (Engine.FindAll<WebViewScreen>().Any()) run.Do("press WebViewScreen.OnCloseButtonPressed", "wait 2");
		run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2",
			"press ConfirmDialog.OnNegativeButtonPressed", "wait 2");
		return run;
	}

	static GameServer.Account Me { get { return GameServer.Server.State.FindAccount(1000); } }

	static string Label(GameRun run, string path) { return Commands.Describe(run.Show(path)).Trim('"'); }

	[Fact]
	public void J28_GachaX1AndX10WithCoinsUnlockAndPay()
	{
		using (var run = Menu("currency=Coin", "multiplier=1"))
		{
			run.Do("press MenuSceneUI.OnMoreSongButtonPressed", "wait 1", "press MenuSceneGachaPanel.OnGachaButtonPressed", "wait 1",
				"press CostDialog2.buttons[2].OnPressed", "wait 2");
			Assert.Equal(3, run.Show("AwardScreen.songId"));
			Assert.True(GlobalVariables.songProgresses[3].unlocked);
			run.Do("touch 0 0", "wait 2", "touch 0 0", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2",
				"press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			Assert.Equal(4900, GlobalVariables.player.coin);

			GameServer.Server.State.MissingParams["multiplier"] = "10";
			run.Do("press MenuSceneGachaPanel.OnDismissButtonPressed", "wait 1", "press MenuSceneUI.OnMoreSongButtonPressed", "wait 1",
				"press MenuSceneGachaPanel.OnGachaX10ButtonPressed", "wait 1", "press CostDialog2.buttons[1].OnPressed", "wait 2");
			Assert.NotNull(run.Show("EmptyGachaScreen.gameObject"));
			run.Do("touch 0 0", "wait 2", "touch 0 0", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			Assert.Equal(3900, GlobalVariables.player.coin);
		}
	}

	[Fact]
	public void J26_ArenaEntryTicketBoughtWithCoinsThenRewardClaimed()
	{
		using (var run = Menu())
		{
			run.Do("press MenuSceneModeUISet.OnArenaButtonPressed", "wait 3", "press MenuSceneArenaUISet2.OnBuyOrPlayButtonPressed", "wait 1",
				"press PurchaseArenaTicketDialog.OnCoinButtonPressed", "wait 3");
			Assert.Equal(3, GlobalVariables.arenaTicket.life);
			Assert.Equal(4800, GlobalVariables.player.coin);

			Me.Ticket.Win = 3;
			run.Do("press MenuSceneArenaUISet2.OnClaimButtonPressed", "wait 1", "press ConfirmDialog.OnPositiveButtonPressed", "wait 3");
			Assert.Null(GlobalVariables.arenaTicket);
			Assert.Equal(5100, GlobalVariables.player.coin);
		}
	}

	[Fact]
	public void J30_CoinPackPurchaseIsRefusedUnpaidAndChangesNothing()
	{
		using (var run = Menu())
		{
			run.Do("press MenuSceneUI.OnShopButtonPressed", "wait 1", "press MenuSceneShopPanel.buttons[0].OnButtonPressed", "wait 3");
			Assert.NotEmpty(Engine.FindAll<MinorLoadingDialog>());
			// The purchase step is invoked by a hidden name, which reads as digits and calls nothing;
			// the press stands in for that call.
			run.Do("press BillingManager.Purchase", "wait 3");
			Assert.Empty(Engine.FindAll<MinorLoadingDialog>());
			Assert.Equal(5000, GlobalVariables.player.coin);
			Assert.False(PlayerPrefs.HasKey("mLND5q"));
			Assert.DoesNotContain("billings/submit", GameServer.Server.Requests);
		}
	}

	[Fact]
	public void J33_MissionAbandonedLeavesAnEmptySlotThatDrawsANewOne()
	{
		using (var run = Menu())
		{
			run.Do("press MenuSceneUI.OnMissionButtonPressed", "wait 1", "press MenuSceneMissionPanelButton.OnButtonPressed", "wait 1",
				"press MissionDialog.OnAbandonButtonPressed", "wait 1",
				// The dialog's next step is invoked by a hidden name that calls nothing; the press stands in for it.
				"press MissionDialog.OnDismissAnimationCompletedDelayed", "wait 1", "press ConfirmDialog.OnPositiveButtonPressed", "wait 2");
			Assert.Empty(GlobalVariables.missions);
			Assert.True(((UI2DSprite)run.Show("MenuSceneMissionPanelButton.backgroundEmpty")).gameObject.activeSelf);

			run.Do("press MenuSceneMissionPanelButton.OnButtonPressed", "wait 2");
			Assert.Equal(Me.Missions.Select(m => m.Id), GlobalVariables.missions.Select(m => m.id));
			Assert.Contains("Second", Label(run, "MenuSceneMissionPanelButton.descLabel"));
		}
	}

	[Fact]
	public void J34_FriendFoundByIdAddedRequestAcceptedFriendDeletedAndAnUnknownIdRefused()
	{
		using (var run = Menu("friend_display_id=9"))
		{
			string[] find = { "press FriendPanel.OnAddFriendButtonPressed", "wait 1", "press NumberInputDialog.OnNumberButtonPressed 9", "press NumberInputDialog.OnEnterButtonPressed", "wait 2" };
			run.Do("press MenuSceneLeftPanel.OnTab1Pressed", "wait 1");
			run.Do(find);
			Assert.Equal("No player has this ID", Label(run, "OkDialog.label"));
			run.Do("press OkDialog.OnDismissButtonPressed", "wait 1");

			GameServer.Server.State.MissingParams["friend_display_id"] = "701001";
			GameServer.Server.State.MissingParams["action"] = "add_friend";
			run.Do(find);
			run.Do("press ConfirmDialog.OnPositiveButtonPressed", "wait 2");
			Assert.Equal("Added", Me.Friends[1001]);

			GameServer.Server.State.MissingParams["friend_display_id"] = "701003";
			GameServer.Server.State.MissingParams["action"] = "accept";
			run.Do("press FriendListItem.OnViewButtonPressed", "wait 1");
			Assert.Equal("Rival", Label(run, "FriendDetailPanel.nameLabel"));
			run.Do("press FriendDetailPanel.OnAcceptFriendButtonPressed", "wait 2");
			Assert.Equal("Friend", Me.Friends[1003]);
			Assert.Equal("2FRIEND_PANEL_LABEL50", Label(run, "FriendPanel.countLabel"));

			GameServer.Server.State.MissingParams["friend_display_id"] = "701002";
			GameServer.Server.State.MissingParams["action"] = "reject";
			run.Do("press FriendListItem.OnViewButtonPressed", "wait 1", "press FriendDetailPanel.OnDeleteFriendButtonPressed", "wait 1",
				"press ConfirmDialog.OnPositiveButtonPressed", "wait 2");
			Assert.False(Me.Friends.ContainsKey(1002));
			Assert.Equal("1FRIEND_PANEL_LABEL50", Label(run, "FriendPanel.countLabel"));
		}
	}
}
