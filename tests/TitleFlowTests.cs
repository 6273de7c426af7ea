// The title flow from the program's start, with typed commands against the game
// server's stand-in (signed requests are answered for its session account).
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleFlowTests
{
	/// <summary>
	/// Seed that clears the server's session, so the title finds no account to start with: the
	/// login panel shows and the player id stays 0.
	/// </summary>
	static void NoSession(GameServer.GameState s) { s.Session = 0; }

	[Fact]
	public void PlayerWithBeginnerDoneEntersTheMenuLoadedAndStartsAgainFromTheStoredIdAndToken()
	{
		// With the default seed the session account is 1000, so tapping to play leads straight
		// into the menu within the ten waited seconds.
		using (var run = new GameRun("TitleScene"))
		{
			run.Do("wait 1", "press TitleSceneTapToPlayPanel.OnPressed", "wait 10");

			Assert.Equal("MenuScene", Application.loadedLevelName);
			Assert.Equal(1000, GlobalVariables.GetPlayerId());
			Assert.Equal("token-1000", GlobalVariables.GetAccessToken());
			var account = GameServer.Server.State.FindAccount(1000);
			Assert.Equal(account.Name, GlobalVariables.player.name);
			// Missions must match in the server's order; items are compared sorted because the
			// player's item dictionary gives no key order.
			Assert.Equal(account.Missions.Select(m => m.Id), GlobalVariables.missions.Select(m => m.id));
			Assert.Equal(account.Items.OrderBy(i => i), GlobalVariables.playerItems.Keys.OrderBy(i => i));
			Assert.NotEmpty(GlobalVariables.SongMetaDatas);
			// Every item's profile icon is cached by the first start, which is what lets the
			// second start below skip the download dialog.
			Assert.All(GlobalVariables.items.Values, item => Assert.True(FileDownloader.IsFileUpToDate(item.iconProfile, true)));

			// A second start: the stored id and token, every file already cached, so no download dialog.
			GlobalVariables.player = null;
			Engine.LoadScene("TitleScene");
			run.Do("wait 1", "press TitleSceneTapToPlayPanel.OnPressed", "wait 3");
			// Three seconds after the tap, before the menu has loaded, no download dialog exists.
			Assert.Empty(Engine.FindAll<DownloadDialog>());
			run.Do("wait 5");
			Assert.Equal("MenuScene", Application.loadedLevelName);
			Assert.Equal(1000, GlobalVariables.player.id);
		}
	}

	[Fact]
	public void NewPlayerCreatesAnAutoAccountAndReachesTheBeginnerScene()
	{
		using (var run = new GameRun("TitleScene", NoSession))
		{
			run.Do("wait 1", "press TitleSceneTapToPlayPanel.OnPressed", "wait 3");
			Assert.Equal(0, GlobalVariables.GetPlayerId());
			Assert.True(((GameObject)run.Show("TitleSceneLoginPanel.gameObject")).activeSelf);

			// The new account becomes the server's session, which is how it is found below.
			run.Do("press TitleSceneLoginPanel.OnCreateAutoAccountButtonPressed", "wait 4");

			var account = GameServer.Server.State.FindAccount(GameServer.Server.State.Session);
			Assert.Equal(GameConstants.BEGINNER_SCENE_NAME, Application.loadedLevelName);
			Assert.Equal(account.Id, GlobalVariables.GetPlayerId());
			Assert.Equal(account.AccessToken, GlobalVariables.GetAccessToken());
			Assert.Equal(1, SceneParameters.Beginner.startFromStep); // the step manager begins a new player at step 1
		}
	}

	[Fact]
	public void AWrongTransferCodeIsRefusedThenTheRightOneSwitchesTheStoredIdAndTokenAndRestartsTheTitle()
	{
		using (var run = new GameRun("TitleScene", NoSession))
		{
			// The signed login carries no parameters: the server reads the typed display id and code from GAME_SERVER_PARAMS.
			string[] submit(string displayId, string code)
			{
				// These run when submit is called, that is, while Do's argument array is built and
				// before any of its typed commands run.
				GameServer.Server.State.MissingParams["display_id"] = displayId;
				GameServer.Server.State.MissingParams["transfer_code"] = code;
				return new[] { "type TitleSceneLoginPanelTransferCodeInputBox.displayIdInput " + displayId,
					"type TitleSceneLoginPanelTransferCodeInputBox.transferCodeInput " + code,
					"press TitleSceneLoginPanelTransferCodeInputBox.OnSubmitButtonPressed", "wait 3" };
			}
			// Old player, then transfer code, opens the input box that the submit commands type
			// into.
			run.Do("wait 1", "press TitleSceneTapToPlayPanel.OnPressed", "wait 3",
				"press TitleSceneLoginPanel.OnOldPlayerButtonPressed", "press TitleSceneLoginPanel.OnTransferCodeButtonPressed");
			// An unknown pair leaves the player id at 0 and shows the refusal text.
			run.Do(submit("999999", "WRONG"));
			Assert.Equal(0, GlobalVariables.GetPlayerId());
			Assert.Equal("Wrong display id or transfer code", ((UILabel)run.Show("OkDialog.label")).text);
			run.Do("press OkDialog.OnDismissButtonPressed", "wait 2");

			// This pair is one the seeded state accepts: it logs in as account 1000 with that
			// account's token.
			run.Do(submit("701000", "TC1000"));
			Assert.Equal(1000, GlobalVariables.GetPlayerId());
			Assert.Equal("token-1000", GlobalVariables.GetAccessToken());
			Assert.Equal("transfer_code_changed", ((UILabel)run.Show("OkDialog.label")).text);
			run.Do("press OkDialog.OnDismissButtonPressed", "wait 2");
			// Dismissing the message restarts the title, which settles back to Idle rather than
			// starting another login.
			Assert.Equal("TitleScene", Application.loadedLevelName);
			Assert.Equal(TitleSceneInitManager.State.Idle, run.Show("TitleSceneInitManager.currentState"));
		}
	}

	[Fact]
	public void LogoutFromTheProfilePanelClearsIdAndTokenAndLoadsTheTitle()
	{
		using (var run = new GameRun("TitleScene"))
		{
			run.Do("wait 1", "press TitleSceneTapToPlayPanel.OnPressed", "wait 10");
			Assert.Equal("MenuScene", Application.loadedLevelName);

			// The name card opens the profile panel, and logout asks for confirmation before it
			// runs.
			run.Do("press MenuSceneUI.OnNameCardPressed", "wait 1", "press MenuSceneProfilePanel.OnLogoutButtonPressed", "wait 1", "press ConfirmDialog.OnPositiveButtonPressed", "wait 3");
			Assert.Equal("MENUSCENE_LOGOUT_SUCCESS_MESSAGE", ((UILabel)run.Show("OkDialog.label")).text);
			run.Do("press OkDialog.OnDismissButtonPressed", "wait 2");

			Assert.Equal("TitleScene", Application.loadedLevelName);
			Assert.Equal(0, GlobalVariables.GetPlayerId());
			Assert.True(string.IsNullOrEmpty(GlobalVariables.GetAccessToken()));
			// The logout also ends the server's session, not only the locally stored id and token.
			Assert.Equal(0, GameServer.Server.State.Session);
		}
	}
}
