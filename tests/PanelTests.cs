// The menu's panels from the program's start with typed commands against
// the game server's stand-in (a signed request's missing parameters come from the seed's MissingParams).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts in the menu through GameRun.IntoMenu and fills MissingParams to answer the
/// signed requests it expects. Coin checks count from 5000, the balance an unpaid purchase below
/// leaves unchanged.
/// </summary>
public class PanelTests
{
	static GameRun Menu(params string[] missing)
	{
		// Each argument is split at '=' into a key and the text after it, so "currency=Coin" sets
		// MissingParams["currency"] to "Coin". An argument without '=' throws, and any text after
		// a second '=' is dropped.
		return GameRun.IntoMenu(s => { foreach (var p in missing) s.MissingParams[p.Split('=')[0]] = p.Split('=')[1]; });
	}

	/// <summary>
	/// FindAccount is called on each use, so changes made during a run show up.
	/// </summary>
	static GameServer.Account Me { get { return GameServer.Server.State.FindAccount(1000); } }

	/// <summary>
	/// Trim removes double quotes at both ends of the described value, so labels compare as plain
	/// strings.
	/// </summary>
	static string Label(GameRun run, string path) { return Commands.Describe(run.Show(path)).Trim('"'); }

	[Fact]
	public void GachaX1AndX10WithCoinsUnlockAndPay()
	{
		using (var run = Menu("currency=Coin", "multiplier=1"))
		{
			// The seed's currency and multiplier answer this draw as a single draw paid in coins.
			run.Do("press MenuSceneUI.OnMoreSongButtonPressed", "wait 1", "press MenuSceneGachaPanel.OnGachaButtonPressed", "wait 1",
				"press CostDialog2.buttons[2].OnPressed", "wait 2");
			// The draw awards song 3, which is unlocked on the client at once.
			Assert.Equal(3, run.Show("AwardScreen.songId"));
			Assert.True(GlobalVariables.songProgresses[3].unlocked);
			// The two touches pass the award screens before the summary's two Next presses.
			run.Do("touch 0 0", "wait 2", "touch 0 0", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2",
				"press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			// 5000 - 100, so a single draw costs 100 coins here.
			Assert.Equal(4900, GlobalVariables.player.coin);

			// This is changed mid-run, and the next signed request reads the new multiplier.
			GameServer.Server.State.MissingParams["multiplier"] = "10";
			run.Do("press MenuSceneGachaPanel.OnDismissButtonPressed", "wait 1", "press MenuSceneUI.OnMoreSongButtonPressed", "wait 1",
				"press MenuSceneGachaPanel.OnGachaX10ButtonPressed", "wait 1", "press CostDialog2.buttons[1].OnPressed", "wait 2");
			// The tenfold draw shows EmptyGachaScreen.
			Assert.NotNull(run.Show("EmptyGachaScreen.gameObject"));
			run.Do("touch 0 0", "wait 2", "touch 0 0", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			// 4900 - 1000, so ten draws cost ten times one draw.
			Assert.Equal(3900, GlobalVariables.player.coin);
		}
	}

	[Fact]
	public void ArenaEntryTicketBoughtWithCoinsThenRewardClaimed()
	{
		using (var run = Menu())
		{
			run.Do("press MenuSceneModeUISet.OnArenaButtonPressed", "wait 3", "press MenuSceneArenaUISet2.OnBuyOrPlayButtonPressed", "wait 1",
				"press PurchaseArenaTicketDialog.OnCoinButtonPressed", "wait 3");
			// The bought ticket has 3 lives and cost 200 coins (5000 to 4800).
			Assert.Equal(3, GlobalVariables.arenaTicket.life);
			Assert.Equal(4800, GlobalVariables.player.coin);

			// Wins are set on the server's ticket only, and the claim reads them from there.
			Me.Ticket.Win = 3;
			run.Do("press MenuSceneArenaUISet2.OnClaimButtonPressed", "wait 1", "press ConfirmDialog.OnPositiveButtonPressed", "wait 3");
			Assert.Null(GlobalVariables.arenaTicket);
			// The 3-win claim ends the ticket and pays 300 coins (4800 to 5100).
			Assert.Equal(5100, GlobalVariables.player.coin);
		}
	}

	[Fact]
	public void SixWinClaimShowsTheAwardScreenThenItsSummaryAndTheRewardInfoListsTheRewards()
	{
		// The seed gives account 1000 a ticket with 6 wins and 2 lives.
		using (var run = GameRun.IntoMenu(s => s.FindAccount(1000).Ticket = new GameServer.ArenaTicketState { Id = 7, Win = 6, Life = 2 }))
		{
			run.Do("press MenuSceneModeUISet.OnArenaButtonPressed", "wait 3", "press MenuSceneArenaUISet2.OnClaimButtonPressed", "wait 1",
				"press ConfirmDialog.OnPositiveButtonPressed", "wait 3");
			// There is one active crown token per win.
			Assert.Equal(6, Engine.FindAll<ArenaAwardScreenCrownToken>().Count(t => t.gameObject.activeInHierarchy));
			// The award screen closes by itself within 4 s, and the summary follows.
			run.Do("wait 4");
			Assert.Empty(Engine.FindAll<ArenaAwardScreen>());
			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2",
				"press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			Assert.False(MenuSceneUI.instance.arenaAwardPanel.gameObject.activeSelf);
			// The award panel is hidden, and item 5 is among the claimed rewards.
			Assert.True(GlobalVariables.IsItemUnlocked(5));

			run.Do("press MenuSceneArenaUISet2.OnCheckRewardButtonPressed", "wait 1");
			// Reward types read as their key strings: a song first, then an avatar item.
			Assert.Equal("dialog_arena_reward_type_song", Label(run, "ArenaRewardInfoDialog.rewardItems[0].typeLabel"));
			Assert.Equal("dialog_arena_reward_type_item_Avatar", Label(run, "ArenaRewardInfoDialog.rewardItems[1].typeLabel"));
		}
	}

	[Fact]
	public void CoinPackPurchaseIsRefusedUnpaidAndChangesNothingWhileAPaidOneStoresAndSubmitsItsReceipt()
	{
		// The purchase step is invoked by a CryptoMaster.Obfuscate literal that names no method; the
		// press stands in for that call.
		string[] buy = { "press MenuSceneShopPanel.buttons[0].OnButtonPressed", "wait 3", "press BillingManager.Purchase", "wait 3" };
		using (var run = Menu())
		{
			// No typed path reaches the billing stand-in's paid receipt through reflection.
			var written = new System.IO.StringWriter();
			// Command output is captured so the failure message can be read, and it goes back to
			// the console before the run goes on.
			Commands.Out = written;
			Commands.Run("press BillingManager.gameObject.GetType.Assembly.GetTypes[31].DeclaredFields[1].SetValue x R");
			Commands.Out = System.Console.Out;
			// The typed path does not resolve, so the command reports a failure, and the checks
			// below show nothing was paid.
			Assert.Contains("command failed", written.ToString());
			run.Do("press MenuSceneUI.OnShopButtonPressed", "wait 1", buy[0], buy[1]);
			// The loading dialog stays up until billing answers.
			Assert.NotEmpty(Engine.FindAll<MinorLoadingDialog>());
			run.Do(buy[2], buy[3]);
			// The unpaid answer closes the loading dialog, leaves coins at 5000, stores no receipt
			// key and sends no submit request.
			Assert.Empty(Engine.FindAll<MinorLoadingDialog>());
			Assert.Equal(5000, GlobalVariables.player.coin);
			Assert.False(PlayerPrefs.HasKey("mLND5q"));
			Assert.DoesNotContain("billings/submit", GameServer.Server.Requests);

			// The next purchase is paid with the receipt "receipt-1".
			Unibiller.StandInPaysNextPurchase("receipt-1");
			run.Do(buy);
			// The paid purchase stores its receipt under that key and submits it to the server.
			Assert.Equal("receipt-1", PlayerPrefs.GetString("mLND5q"));
			Assert.Contains("billings/submit", GameServer.Server.Requests);
		}
	}

	[Fact]
	public void MissionAbandonedLeavesAnEmptySlotThatDrawsANewOne()
	{
		using (var run = Menu())
		{
			// Abandoning runs through the dialog's delayed dismissal and a confirm before the
			// mission is gone.
			run.Do("press MenuSceneUI.OnMissionButtonPressed", "wait 1", "press MenuSceneMissionPanelButton.OnButtonPressed", "wait 1",
				"press MissionDialog.OnAbandonButtonPressed", "wait 1",
				// The dialog's next step is invoked by a hidden name that calls nothing; the press stands in for it.
				"press MissionDialog.OnDismissAnimationCompletedDelayed", "wait 1", "press ConfirmDialog.OnPositiveButtonPressed", "wait 2");
			Assert.Empty(GlobalVariables.missions);
			// The panel button shows its empty background once no mission is held.
			Assert.True(((UI2DSprite)run.Show("MenuSceneMissionPanelButton.backgroundEmpty")).gameObject.activeSelf);

			// Nothing in the game calls the panel's DrawMission (no button reaches it); the press stands in.
			run.Do("press MenuSceneMissionPanel.DrawMission", "wait 2");
			// The drawn missions match the server's missions by id.
			Assert.Equal(Me.Missions.Select(m => m.Id), GlobalVariables.missions.Select(m => m.id));
			// The newly drawn mission's description contains "Second".
			Assert.Contains("Second", Label(run, "MenuSceneMissionPanelButton.descLabel"));
		}
	}

	[Fact]
	public void FriendFoundByIdAddedRequestAcceptedFriendDeletedAndAnUnknownIdRefused()
	{
		using (var run = Menu("friend_display_id=9"))
		{
			// The find steps open the add dialog, key in 9 and press enter. The server answers
			// with the display id set in MissingParams, not the digit typed.
			string[] find = { "press FriendPanel.OnAddFriendButtonPressed", "wait 1", "press NumberInputDialog.OnNumberButtonPressed 9", "press NumberInputDialog.OnEnterButtonPressed", "wait 2" };
			run.Do("press MenuSceneLeftPanel.OnTab1Pressed", "wait 1");
			run.Do(find);
			// Display id 9 matches no player.
			Assert.Equal("No player has this ID", Label(run, "OkDialog.label"));
			run.Do("press OkDialog.OnDismissButtonPressed", "wait 1");

			// In this test each display id is the account id plus 700000, so 701001 is account
			// 1001.
			GameServer.Server.State.MissingParams["friend_display_id"] = "701001";
			GameServer.Server.State.MissingParams["action"] = "add_friend";
			run.Do(find);
			run.Do("press ConfirmDialog.OnPositiveButtonPressed", "wait 2");
			// Account 1001's friend row on the server reads "Added".
			Assert.Equal("Added", Me.Friends[1001]);

			GameServer.Server.State.MissingParams["friend_display_id"] = "701003";
			GameServer.Server.State.MissingParams["action"] = "accept";
			// The accept action is set before the view is opened, because account 1003's detail
			// and accept press come next.
			run.Do("press FriendListItem.OnViewButtonPressed", "wait 1");
			Assert.Equal("Rival", Label(run, "FriendDetailPanel.nameLabel"));
			run.Do("press FriendDetailPanel.OnAcceptFriendButtonPressed", "wait 2");
			Assert.Equal("Friend", Me.Friends[1003]);
			// The label's leading number is 2 here and drops to 1 once account 1002 is deleted
			// below.
			Assert.Equal("2FRIEND_PANEL_LABEL50", Label(run, "FriendPanel.countLabel"));

			GameServer.Server.State.MissingParams["friend_display_id"] = "701002";
			GameServer.Server.State.MissingParams["action"] = "reject";
			run.Do("press FriendListItem.OnViewButtonPressed", "wait 1", "press FriendDetailPanel.OnDeleteFriendButtonPressed", "wait 1",
				"press ConfirmDialog.OnPositiveButtonPressed", "wait 2");
			// Deleting, answered with action reject, removes account 1002's row from the server's
			// friends.
			Assert.False(Me.Friends.ContainsKey(1002));
			Assert.Equal("1FRIEND_PANEL_LABEL50", Label(run, "FriendPanel.countLabel"));
		}
	}

	[Fact]
	public void TransferCodeRequestedThenBoundToFacebookAndGoogle()
	{
		using (var run = Menu("login_id=" + FB.StandInUserId))
		{
			// The request and its confirm replace the seed's transfer code "TC1000".
			run.Do("press MenuSceneUI.OnNameCardPressed", "wait 1", "press MenuSceneProfilePanel.OnTransferCodePressed", "wait 1", "press ConfirmDialog.OnPositiveButtonPressed", "wait 3");
			Assert.NotEqual("TC1000", Me.TransferCode);
			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			// The summary's text line shows display id 701000 together with the new code.
			Assert.Equal("ID 701000 / transfer code " + Me.TransferCode, Label(run, "ProfitSummaryDialog.textView.label"));
			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");

			run.Do("press MenuSceneProfilePanel.OnFacebookButtonPressed", "wait 2", "press ConfirmDialog.OnPositiveButtonPressed", "wait 3");
			// The success message appears as its key.
			Assert.Equal("MENUSCENE_BIND_TO_FACEBOOK_SUCCESS_MESSAGE", Label(run, "OkDialog.label"));
			Assert.True(GlobalVariables.playerBoundToFacebook);
			Assert.Equal(FB.StandInUserId, Me.FacebookId);
			run.Do("press OkDialog.OnDismissButtonPressed", "wait 2");
			// Dismissing the bind message sends the game back to TitleScene.
			Assert.Equal("TitleScene", Application.loadedLevelName);

			// login_id now names the Google user, so the re-entry and the bind that follow are
			// answered for Google.
			GameServer.Server.State.MissingParams["login_id"] = GooglePlayGames.PlayGamesPlatform.StandInUserId;
			// The tap and the 10 s wait re-enter the menu from the title.
			run.Do("press TitleSceneTapToPlayPanel.OnPressed", "wait 10", "press MenuSceneUI.OnNameCardPressed", "wait 1", "press MenuSceneProfilePanel.OnGoogleButtonPressed", "wait 2",
				"press ConfirmDialog.OnPositiveButtonPressed", "wait 3");
			Assert.True(GlobalVariables.playerBoundToGoogle);
			Assert.Equal(GooglePlayGames.PlayGamesPlatform.StandInUserId, Me.GoogleId);
		}
	}

	[Fact]
	public void AdChestWatchedAndItsRewardClaimedThenTheNextAdLoadsAndPaysAgain()
	{
		using (var run = Menu())
		{
			// An ad is ready as soon as the menu is open.
			Assert.True((bool)run.Show("MenuSceneAdChestManager.adReady"));
			// The chest button's click (its wiring is in the prefab) calls RequestShowAd.
			run.Do("press MenuSceneAdChestManager.RequestShowAd", "wait 3");
			// One claim pays 50 coins (5000 to 5050) and moves the chest id to 2.
			Assert.Equal(5050, GlobalVariables.player.coin);
			Assert.Equal(2, GlobalVariables.adChestId);
			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			Assert.Empty(Engine.FindAll<ProfitSummaryDialog>());
			// Closing the summary leaves the next ad ready.
			Assert.True((bool)run.Show("MenuSceneAdChestManager.adReady"));

			run.Do("press MenuSceneAdChestManager.RequestShowAd", "wait 3");
			// The second claim pays 50 again and moves the id to 3.
			Assert.Equal(5100, GlobalVariables.player.coin);
			Assert.Equal(3, GlobalVariables.adChestId);
		}
	}

	[Fact]
	public void AdChestClaimThatFailsToConnectIsSentAgainByTheRetryButton()
	{
		using (var run = Menu())
		{
			// The claim can't reach the server; the failure dialog's retry button sends it again.
			int port = new Uri(GameServer.Server.BaseUrl).Port;
			GameServer.Server.Stop();
			// The claim fails while the server is stopped, which opens the failure dialog.
			run.Do("press MenuSceneAdChestManager.RequestShowAd", "wait 3");
			GameServer.Server.Start(port);
			run.Do("press OkDialog.OnDismissButtonPressed", "wait 3");
			// There is one payout of 50 and one id step, so the failed try paid nothing.
			Assert.Equal(5050, GlobalVariables.player.coin);
			Assert.Equal(2, GlobalVariables.adChestId);
		}
	}

	[Fact]
	public void CardItemBoughtShowsTheNewCoinBalanceInTheMenuAtOnce()
	{
		// The path prefix of the profile panel, reached through the panel manager.
		const string panel = "MenuScenePanelManager.profilePanel.";
		using (var run = Menu("item_id=4"))
		{
			// Slot 1 holds item 4, the item_id the seed answers, and confirming its purchase costs
			// 300 coins.
			run.Do("press MenuSceneUI.OnNameCardPressed", "wait 1", "press " + panel + "OnAvatarButtonPressed", "wait 1",
				"press " + panel + "scroll.itemButtonPool[1].OnButtonPressed", "wait 1", "press CostDialog.OnPositiveButtonPressed", "wait 3");
			// The bottom label already shows 4700 after the 3 s wait, with no further step.
			Assert.Equal("4700", Label(run, "MenuSceneBottomPanel.coinLabel"));
		}
	}

	[Fact]
	public void CollectionEventSwitchedOnAtX2ThenEventGachaWithCoinsDirectLinkBoostOfferAndMatchingToggle()
	{
		using (var run = Menu("event_id=1", "currency=Coin", "multiplier=1"))
		{
			// Switching the event on opens a confirm and then the multiplier dialog. One up press
			// selects index 1, the x2 of the test's name.
			run.Do("press MenuSceneUI.OnCollectionEventButtonPressed", "wait 2", "press MenuSceneCollectionEventPanelOnOffSwitch.OnPressed", "wait 1",
				"press ConfirmDialog.OnPositiveButtonPressed", "wait 1", "press CollectionMultiplierDialog.OnUpButtonPressed",
				"press CollectionMultiplierDialog.OnEnterButtonPressed", "wait 2");
			Assert.True(GlobalVariables.IsCollectionEnabled());
			Assert.Equal(1, GlobalVariables.GetCollectionMultiplierIndex());
			Assert.Equal("[Bttn_Collection_On", Label(run, "MenuSceneCollectionEventPanelOnOffSwitch.captionLabel"));

			// The event draw costs 500 coins (5000 to 4500) and awards song 3.
			run.Do("press MenuSceneCollectionEventPanel.OnGachaButtonPressed", "wait 1", "press CostDialog2.buttons[2].OnPressed", "wait 3");
			Assert.NotEmpty(Engine.FindAll<CollectionEventAwardScreen>());
			Assert.True(GlobalVariables.IsSongUnlocked(3));
			Assert.Equal(4500, GlobalVariables.player.coin);
			run.Do("touch 0 0", "wait 2", "touch 0 0", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");

			// The direct button opens the event URL, and the boost offer opens the shop panel.
			run.Do("press MenuSceneCollectionEventPanelDirectButton.OnButtonPressed", "press MenuSceneCollectionEventBoostOfferView.OnOfferPressed", "wait 2");
			Assert.EndsWith("/event", Engine.OpenedUrls.Last());
			Assert.NotEmpty(Engine.FindAll<MenuSceneShopPanel>());

			// The matching panel's toggle switches collection off again.
			run.Do("press MenuSceneCasualMatchingPanelCollectionToggleView.OnToggle");
			Assert.False(GlobalVariables.IsCollectionEnabled());
			Assert.Equal("ENTER!", Label(run, "MenuSceneCasualMatchingPanelCollectionToggleView.label"));
		}
	}

	[Fact]
	public void BattlePointsBoughtWithCoinsAndTooFewCoinsLeadToAnUnpaidCoinPurchase()
	{
		string[] buy = { "press MenuSceneBottomPanel.OnBattlePointButtonPressed", "wait 1", "press CostDialog2.buttons[1].OnPressed", "wait 3" };
		using (var run = Menu())
		{
			run.Do(buy);
			// The summary's two currency lines, each played after the engine resets the view's animator.
			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			// 100 coins go out and 10 battle points come in: points go from 100 to 110 and coins
			// from 5000 to 4900.
			Assert.Equal("-100", Label(run, "ProfitSummaryDialog.currencyView.incrementLabel"));
			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
			Assert.Equal("+10", Label(run, "ProfitSummaryDialog.currencyView.incrementLabel"));
			Assert.Equal(110, GlobalVariables.player.battlePoint);
			Assert.Equal(4900, GlobalVariables.player.coin);
			Assert.Equal("110", Label(run, "MenuSceneBottomPanel.battlePointLabel"));
		}
		// This second run is seeded with 50 coins, short of the 100 coins the purchase costs.
		using (var run = GameRun.IntoMenu(s => s.FindAccount(1000).Coin = 50))
		{
			// Purchase requests made so far are counted, so the check below shows none was added.
			int bought = GameServer.Server.Requests.Count(r => r == "purchase_battle_point/v3");
			run.Do(buy);
			// Short of coins, the cost dialog starts a coin pack purchase instead; billing refuses it.
			Assert.NotEmpty(Engine.FindAll<MinorLoadingDialog>());
			run.Do("press BillingManager.Purchase", "wait 3");
			Assert.Empty(Engine.FindAll<MinorLoadingDialog>());
			// The refused coin purchase leaves battle points, coins and the request count as they
			// were.
			Assert.Equal(100, GlobalVariables.player.battlePoint);
			Assert.Equal(50, Me.Coin);
			Assert.Equal(bought, GameServer.Server.Requests.Count(r => r == "purchase_battle_point/v3"));
		}
	}

	[Fact]
	public void CardItemBoughtThenNameAndAvatarSavedAndAnEmptyNameRefused()
	{
		const string panel = "MenuScenePanelManager.profilePanel.";
		using (var run = Menu("item_id=4"))
		{
			run.Do("press MenuSceneUI.OnNameCardPressed", "wait 1", "press " + panel + "OnAvatarButtonPressed", "wait 1");
			// Slot 1 shows item 4, matching the seed's item_id.
			Assert.Equal(4, run.Show(panel + "scroll.itemButtonPool[1].model.id"));
			run.Do("press " + panel + "scroll.itemButtonPool[1].OnButtonPressed", "wait 1", "press CostDialog.OnPositiveButtonPressed", "wait 3");
			Assert.True(GlobalVariables.IsItemUnlocked(4));
			// Item 4 costs 300 coins (5000 to 4700).
			Assert.Equal(4700, Me.Coin);
			// After the summary, pressing slot 1 again makes the owned item the avatar. The typed
			// name is saved when the two dismiss presses close the panel.
			run.Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2",
				"press " + panel + "scroll.itemButtonPool[1].OnButtonPressed", "press " + panel + "OnDismissButtonPressed",
				"press " + panel + "OnEditNameButtonPressed", "type " + panel + "nameInput Neo|", "press " + panel + "OnNameEdited",
				"press " + panel + "OnDismissButtonPressed", "press " + panel + "OnDismissButtonPressed", "wait 2");
			// Selecting the avatar spent no further coins.
			Assert.Equal(("Neo", 4, 4700), (GlobalVariables.player.name, GlobalVariables.player.cardAvatarTemplateId, GlobalVariables.player.coin));
			Assert.Equal(("Neo", 4), (Me.Name, Me.CardAvatar));

			// A type command with no text leaves the input empty, and the empty name is refused.
			run.Do("press " + panel + "OnEditNameButtonPressed", "type " + panel + "nameInput", "press " + panel + "OnNameEdited",
				"press " + panel + "OnDismissButtonPressed", "press " + panel + "OnDismissButtonPressed", "wait 2");
			// Both server and client keep "Neo".
			Assert.Equal("Neo", Me.Name);
			Assert.Equal("Neo", GlobalVariables.player.name);
		}
	}
}
