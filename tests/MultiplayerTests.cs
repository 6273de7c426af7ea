// Matchmaking, the friend challenge, in-game score sync, the robot opponent, the chat peer and the Photon test scene.
// The other player is a plain client of the Photon room server (one PhotonNetwork per process).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using Xunit;
using static OtherPlayer;

/// <summary>
/// Each fact builds its own GameRun, with OtherPlayer clients where needed, inside using blocks, so
/// the run and every extra client are disposed when the fact ends, even after a failed assertion.
/// </summary>
public class MultiplayerTests
{
	/// <summary>
	/// Builds the custom properties of a room that OtherPlayer creates. The level goes in as text
	/// ("" + 5 gives "5"), as every other value does, because the assertions below read room
	/// properties back as strings.
	/// </summary>
	static JsonObject NormalRoom(string song, string difficulty, int level, string split) => new JsonObject
	{
		["f"] = "N", ["s"] = song, ["d"] = difficulty, ["t"] = "C", ["name"] = "Human", ["l"] = "" + level, ["split"] = split, ["bp"] = "100", ["env"] = GlobalVariables.environment,
	};

	[Fact]
	public void RobotJoinsTheCasualRoomTakesTheStartOrderAndSendsItsReplayedScoreUntilTheOpponentLeaves()
	{
		// The run starts directly in RobotScene, so the robot is the only game client; the human
		// is a plain room client.
		using (var run = new GameRun("RobotScene"))
		using (var human = new OtherPlayer())
		{
			// A null room name is passed, so the robot has to find the room by its properties
			// (song "1", difficulty "0", level 5, empty split) rather than by name.
			human.CreateRoom(null, NormalRoom("1", "0", 5, ""), Human());
			// The first playerJoined message carries the joining player's name and properties,
			// which identify the robot's player and its "caId".
			var robot = human.Await(m => (string)m["op"] == "playerJoined")["player"];
			Assert.Equal("Robot", (string)robot["name"]);
			Assert.Equal("1001", (string)robot["props"]["pId"]);
			Assert.Equal("1", (string)robot["props"]["caId"]);

			// The three arguments are the song id, the difficulty and the match token; the checks
			// that follow see them as the robot's mimicked song 1 and current token "4242".
			human.Rpc("OnStartGameOrdered", "1", "0", "4242");
			Assert.True(Engine.RunUntil(() => RobotSceneRobotManager.instance.mimickingPlay != null, 5f));
			Assert.Equal(1, RobotSceneRobotManager.instance.mimickingPlay.songId);
			Assert.Equal("4242", RobotScenePhotonManager.instance.currentMatchToken);

			// The order of the replies is part of the check: the robot first answers with an
			// argument-less OnStartGameOrdered and only then with its own
			// OnOpponentEnteredGameScene.
			human.Rpc("OnOpponentEnteredGameScene");
			Assert.Empty(human.AwaitRpc("OnStartGameOrdered")["args"].AsArray());
			human.AwaitRpc("OnOpponentEnteredGameScene");

			// 4 s to start, the 3 s countdown, then the mimicked play's score curve (73% of 800 on song 1 Easy).
			var score = human.Await(m => (string)m["method"] == "OnOpponentScoreUpdated", 15f);
			// By the time its first score update reaches the human, the robot is already in its
			// playing state.
			Assert.True(RobotSceneGameManager.instance.playing);
			// The second argument of a score update is the combo, and the first update carries
			// combo "0".
			Assert.Equal("0", (string)score["args"][1]);
			float last = 0f;
			// Three further updates must each carry a strictly higher score than the one before
			// it.
			for (int i = 0; i < 3; i++)
			{
				float now = float.Parse((string)human.AwaitRpc("OnOpponentScoreUpdated")["args"][0], System.Globalization.CultureInfo.InvariantCulture);
				Assert.True(now > last);
				last = now;
			}
			// 73 % of 800 is 584, and the comparison allows one decimal place of difference.
			Assert.Equal(584f, last, 1);

			// Disposing the human client before the block ends makes the opponent leave mid-play,
			// which must end the robot's play.
			human.Dispose();
			Assert.True(Engine.RunUntil(() => !RobotSceneGameManager.instance.playing, 5f));
		}
	}

	/// The menu's matcher in the lobby, as StartMatching leaves it (without the match panel).
	static MenuScenePhotonManager2 Matcher(MenuScenePhotonManager2.TargetAction action, int level, string song = "", string difficulty = "")
	{
		// Player id 1002 and the given level are what the matcher reads. The split level of 10 set
		// next is compared with that level, so level 12 lands above it and level 3 below it.
		GlobalVariables.player = new Player { id = 1002, name = "Me", level = level };
		GlobalVariables.config = new GlobalConfig { casualMatchingSplitLevel = 10, arenaMatchingSplitLevel = 10 };
		// Progress is cleared and rebuilt so that only songs 1 and 2 are unlocked; a random casual
		// match must choose one of these.
		GlobalVariables.songProgresses.Clear();
		GlobalVariables.songProgresses[1] = new PlayerSongProgress { songId = 1, unlocked = true };
		GlobalVariables.songProgresses[2] = new PlayerSongProgress { songId = 2, unlocked = true };
		// Only the component and its PhotonView are set up here. Matching begins when the caller
		// connects with ConnectUsingSettings.
		var matcher = new GameObject("matcher").AddComponent<MenuScenePhotonManager2>();
		matcher.gameObject.AddComponent<PhotonView>();
		matcher.targetAction = action;
		matcher.songId = song;
		matcher.difficulty = difficulty;
		return matcher;
	}

	[Fact]
	public void CasualMatchJoinsTheClosestLevelRoomOfItsSongAndSplitElseCreatesOne()
	{
		using (var run = new GameRun())
		using (var a = new OtherPlayer())
		using (var b = new OtherPlayer())
		using (var c = new OtherPlayer())
		using (var d = new OtherPlayer())
		{
			// Four rooms, of which only one should be chosen. One is for another song, one has an
			// empty split, and two match song 1, difficulty 0 and split "1": one at level 20 and
			// one at level 13. From level 12 the distances are 8 and 1, so "near" wins.
			a.CreateRoom("other-song", NormalRoom("2", "0", 12, "1"), Human());
			b.CreateRoom("low-split", NormalRoom("1", "0", 12, ""), Human());
			c.CreateRoom("far", NormalRoom("1", "0", 20, "1"), Human());
			d.CreateRoom("near", NormalRoom("1", "0", 13, "1"), Human());
			var first = Matcher(MenuScenePhotonManager2.TargetAction.CasualNormal, 12, "1", "0");
			PhotonNetwork.ConnectUsingSettings(GlobalVariables.apiHost);
			Assert.True(Engine.RunUntil(() => PhotonNetwork.room != null, 5f));
			Assert.Equal("near", PhotonNetwork.room.name);
			// The first matcher is disconnected and destroyed before the second one exists, so
			// only one matcher reacts to the next connect.
			PhotonNetwork.Disconnect();
			UnityEngine.Object.Destroy(first.gameObject);

			// No room of song 2 at difficulty 1: the player opens one and, as its master, orders the start.
			Engine.Run(0.2f);
			// Song 2 at difficulty 1 matches none of the rooms (the song 2 room is at difficulty
			// 0), so this matcher has to create a room itself.
			var matcher = Matcher(MenuScenePhotonManager2.TargetAction.CasualNormal, 12, "2", "1");
			PhotonNetwork.ConnectUsingSettings(GlobalVariables.apiHost);
			Assert.True(Engine.RunUntil(() => PhotonNetwork.room != null, 5f));
			Assert.Equal("2", PhotonNetwork.room.customProperties["s"]);
			// The created room carries split "1", the same split that level 12 chose in the search
			// above.
			Assert.Equal("1", PhotonNetwork.room.customProperties["split"]);
		}
	}

	[Fact]
	public void RandomCasualWithNoRoomOpensANormalRoomOnAnUnlockedSongAndStartsTheMatchWhenJoined()
	{
		using (var run = new GameRun())
		using (var other = new OtherPlayer())
		{
			// Level 3 is below the split level of 10, and the room opened below is expected to
			// have an empty split.
			var matcher = Matcher(MenuScenePhotonManager2.TargetAction.CasualRandom, 3);
			PhotonNetwork.ConnectUsingSettings(GlobalVariables.apiHost);
			Assert.True(Engine.RunUntil(() => PhotonNetwork.room != null, 5f));
			var props = PhotonNetwork.room.customProperties;
			Assert.Equal("N", props["f"]);
			Assert.Contains(props["s"] as string, new[] { "1", "2" });
			Assert.Equal("0", props["d"]);
			Assert.Equal("", props["split"]);

			// The start order arrives only after a second player joins. It repeats the room's song
			// and gives difficulty "0".
			other.Join(PhotonNetwork.room.name, Human());
			var args = other.AwaitRpc("OnStartGameOrdered")["args"].AsArray();
			Assert.Equal(props["s"], (string)args[0]);
			Assert.Equal("0", (string)args[1]);
		}
	}

	[Theory]
	[InlineData(6, "6", 12, new[] { 2, 3 })]
	[InlineData(4, "6", 12, new[] { 1, 2, 3 })]
	[InlineData(6, "1", 12, new[] { 1, 2 })]
	public void ArenaMasterPicksASongTheOpponentHasAndADifficultyByBothWinCounts(int myWin, string foeWin, int level, int[] pool)
	{
		using (var run = new GameRun())
		using (var other = new OtherPlayer())
		{
			var matcher = Matcher(MenuScenePhotonManager2.TargetAction.Arena, level);
			GlobalVariables.arenaTicket = new ArenaTicket { win = myWin };
			// Three songs exist. The opponent's properties mark songs 2 and 3 as played, so song 1
			// must never be picked.
			GlobalVariables.SongMetaDatas = new List<SongMetaData> { new SongMetaData { id = 1 }, new SongMetaData { id = 2 }, new SongMetaData { id = 3 } };
			PhotonNetwork.ConnectUsingSettings(GlobalVariables.apiHost);
			Assert.True(Engine.RunUntil(() => PhotonNetwork.room != null, 5f));

			var props = Human();
			props["Win"] = foeWin;
			props["2/played"] = "1";
			props["3/played"] = "1";
			other.Join(PhotonNetwork.room.name, props);
			var args = other.AwaitRpc("OnStartGameOrdered")["args"].AsArray();
			Assert.Contains((string)args[0], new[] { "2", "3" });
			Assert.Contains(int.Parse((string)args[1]), pool);
			// The matcher keeps the opponent's "Win" property parsed as a number.
			Assert.Equal(int.Parse(foeWin), matcher.opponentArenaWin);
		}
	}

	[Fact]
	public void ScoresGoToTheOpponentAtMostOnceASecondUnlessImportantAndComeBackAsFoeScore()
	{
		using (var run = new GameRun())
		using (var other = new OtherPlayer())
		{
			other.CreateRoom("match", NormalRoom("1", "0", 5, ""), Human());
			// No GameScene is loaded here. The score counter, the photon manager and the view
			// share one bare GameObject and are wired by hand.
			var go = new GameObject("photon");
			var counter = go.AddComponent<GameSceneScoreCounter>();
			var photon = go.AddComponent<GameScenePhotonManager>();
			go.AddComponent<PhotonView>();
			photon.scoreCounter = counter;
			// A max score of 1000 makes the foe's score of 250 below come out as 25 %.
			counter.maxScore = 1000f;
			PhotonNetwork.ConnectUsingSettings(GlobalVariables.apiHost);
			Engine.RunUntil(() => PhotonNetwork.connected, 5f);
			// A short pause after connecting comes before the room is joined by name.
			Engine.Run(0.2f);
			PhotonNetwork.JoinRoom("match");
			Assert.True(Engine.RunUntil(() => PhotonNetwork.room != null, 5f));

			// The 1.1 s run puts more than a second between the start and the first send.
			counter.score = 120f;
			counter.combo = 3;
			Engine.Run(1.1f);
			photon.SendScoreToOpponent(true);
			counter.score = 240f;
			photon.SendScoreToOpponent(true);
			counter.combo = 4;
			photon.SendScoreToOpponent(false);
			// The first two updates that the opponent receives from these three sends are 120 with
			// combo 3, then 240 with combo 4.
			var first = other.AwaitRpc("OnOpponentScoreUpdated")["args"];
			Assert.Equal("120", (string)first[0]);
			Assert.Equal("3", (string)first[1]);
			var second = other.AwaitRpc("OnOpponentScoreUpdated")["args"];
			Assert.Equal("240", (string)second[0]);
			Assert.Equal("4", (string)second[1]);

			other.Rpc("OnOpponentScoreUpdated", "250", "7");
			Assert.True(Engine.RunUntil(() => counter.foeCombo == 7, 5f));
			Assert.Equal(250f, counter.foeScore);
			// 250 of a max score of 1000 gives 25 %.
			Assert.Equal(25f, counter.foePercentage);

			// On a device whose locale writes a decimal comma, scores still cross with a decimal point.
			var culture = CultureInfo.CurrentCulture;
			// de-DE writes decimals with a comma. The sent text "120.5" and the parsed 250.5 must
			// still use a point.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				counter.score = 120.5f;
				photon.SendScoreToOpponent(false);
				Assert.Equal("120.5", (string)other.AwaitRpc("OnOpponentScoreUpdated")["args"][0]);
				other.Rpc("OnOpponentScoreUpdated", "250.5", "8");
				Assert.True(Engine.RunUntil(() => counter.foeCombo == 8, 5f));
				Assert.Equal(250.5f, counter.foeScore);
			}
			finally
			{
				// The culture is process-wide, so it is restored in finally; a failed assertion
				// would otherwise leave de-DE behind for later facts.
				CultureInfo.CurrentCulture = culture;
			}
		}
	}

	[Fact]
	public void InAGameSceneMatchScoresCrossByRpcAndAnOpponentLeavingMidSongEndsThePlaySubmittedWithTheFoeDisconnected()
	{
		using (var run = GameRun.IntoRecommendedMatch(MatchParams))
		using (var other = new OtherPlayer())
		{
			// The other player joins the recommended play's room; the player, its master, orders the start.
			other.Join(PhotonNetwork.room.name);
			other.AwaitRpc("OnStartGameOrdered");
			GameServer.Server.State.Plays.Add(new GameServer.PlayState { PlayerId = 1002, SongId = 1, Multiplayer = true, MatchToken = "4242", OpponentId = 1000, Entered = GameServer.Server.Now() });
			// Both sides report entering the game scene, and a second start order follows. Only
			// after that does the play reach Playing.
			other.AwaitRpc("OnOpponentEnteredGameScene");
			other.Rpc("OnOpponentEnteredGameScene");
			other.AwaitRpc("OnStartGameOrdered");
			Assert.True(Engine.RunUntil(() => GameSceneGameManager.instance.gameState == GameState.Playing, 10f));
			Assert.Equal(1002, GameSceneMultiplayerManager.instance.GetOpponentPlayerId());
			run.Do("press GameSceneUI.OnAutoButtonPressed");
			// With auto play on, the first score sent to the opponent is already above zero.
			Assert.NotEqual("0", (string)other.AwaitRpc("OnOpponentScoreUpdated")["args"][0]);
			other.Rpc("OnOpponentScoreUpdated", "100", "2");
			var counter = GameSceneGameManager.instance.scoreCounter;
			Assert.True(Engine.RunUntil(() => counter.foeCombo == 2, 5f));
			var lead = GameSceneUI.instance.leadingDisplay.spriteRenderers[0];
			Assert.True(Engine.RunUntil(() => lead.sprite != null, 1f));
			// An alpha of 1 means the lead display is drawn, not left transparent.
			Assert.Equal(1f, lead.color.a); // the lead over the opponent is drawn, not transparent
			var raceBar = Engine.FindAll<GameSceneRaceBar>().Single();
			Assert.True(Engine.RunUntil(() => raceBar.ownDisplay.targetPosition > 0 && raceBar.foeDisplay.targetPosition > 0, 1f));

			// Disposing the other player mid-song must finish the play, mark the foe as
			// disconnected and still submit the play.
			other.Dispose();
			Assert.True(Engine.RunUntil(() => GameSceneGameManager.instance.gameState == GameState.Finished, 5f));
			Assert.True(counter.foeDisconnected);
			var play = GameServer.Server.State.Plays.Last(p => p.PlayerId == 1000);
			Assert.True(Engine.RunUntil(() => play.Submitted, 5f));
			// The verdict can't be reached during the 30 s wait: its failure shows once the wait's skip is pressed, and the retry gets it.
			Assert.True(Engine.RunUntil(() => Engine.FindAll<CountdownDialog>().Any(), 5f));
			// The port is kept so the server can be restarted at the same address after it is
			// stopped.
			int port = new Uri(GameServer.Server.BaseUrl).Port;
			GameServer.Server.Stop();
			// With the server stopped, the verdict request fails. Waiting 31 s passes the 30 s
			// wait, and the skip press brings up the failure dialog.
			run.Do("wait 31", "press CountdownDialog.OnSkipButtonPressed", "wait 1");
			GameServer.Server.Start(port);
			// Moving SubmittedAt back by 30 s makes the restarted server treat the submission as
			// 30 s older when the retry asks for the verdict.
			play.SubmittedAt -= 30;
			run.Do("press OkDialog.OnDismissButtonPressed");
			Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "ResultScene", 10f));
			Assert.True(SceneParameters.Result.verdict.foeDisconnected);
			Assert.True(SceneParameters.Result.verdict.ownWin);
			// Socket errors are expected while the server is down; any other exception fails the
			// fact.
			Assert.DoesNotContain(Engine.Exceptions, x => !(x is SocketException));
		}
	}

	[Fact]
	public void PhotonTestSceneJoinsItsRoomAndItsSonglessGameSceneGoesToTheTitle()
	{
		SceneParameters.Game.song = null; // as at a program's start (an earlier test's play leaves its song)
		using (var run = new GameRun("PhotonTestScene"))
		{
			Assert.True(Engine.RunUntil(() => PhotonNetwork.room != null, 5f));
			Assert.Equal("testingroom1", PhotonNetwork.room.name);
			Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "TitleScene", 5f));
		}
	}

	/// <summary>
	/// Files a CHALLENGE event from 1002 to 1000 and points the friend_event_id parameter at it. As
	/// used below, the parameter string "2,1,friend-room" carries song 2, difficulty 1 and the room
	/// to join.
	/// </summary>
	static GameServer.FriendEventState Challenge(string parameters)
	{
		var state = GameServer.Server.State;
		var e = new GameServer.FriendEventState { Id = state.NewId(), From = 1002, To = 1000, Type = "CHALLENGE", Params = parameters, Created = GameServer.Server.Now() };
		state.FriendEvents.Add(e);
		state.MissingParams["friend_event_id"] = "" + e.Id;
		return e;
	}

	[Fact]
	public void HostOpensTheChallengesNamedRoomTillItExpiresGuestRejectsOneChallengeAndJoinsTheNextOnesRoom()
	{
		// Account 1002 is marked as active now and given a display id, so the friend list offers
		// it for a challenge.
		using (var run = GameRun.IntoMenu(s => { s.FindAccount(1002).LastActive = GameServer.Server.Now(); s.MissingParams["friend_display_id"] = "701002"; }))
		using (var friend = new OtherPlayer())
		{
			var state = GameServer.Server.State;
			var matcher = MenuScenePhotonManager2.instance;
			run.Do("press MenuSceneLeftPanel.OnTab1Pressed", "wait 1", "press FriendPanel.listItems[1].OnViewButtonPressed", "wait 1",
				"press FriendDetailPanel.OnChallengeButtonPressed", "wait 1", "press FriendDetailPanel.OnPlayButtonPressed", "wait 1",
				"press ConfirmDialog.OnPositiveButtonPressed", "wait 6");
			// The second press of the play button needs the event id that the server will issue
			// next.
			state.MissingParams["friend_event_id"] = "" + state.NextId;
			run.Do("press FriendDetailPanel.OnPlayButtonPressed");
			Assert.True(Engine.RunUntil(() => PhotonNetwork.room != null, 5f));
			var hosted = state.FriendEvents.Single();
			Assert.Equal(1002, hosted.To);
			// The host's room takes the matcher's target name, has an empty "f" and is for song 2.
			Assert.Equal(matcher.targetRoomName, PhotonNetwork.room.name);
			Assert.Equal("", PhotonNetwork.room.customProperties["f"]);
			Assert.Equal("2", PhotonNetwork.room.customProperties["s"]);

			// Unanswered, the poll reads it expired (-9): the host gives up and answers it cancelled ("3").
			hosted.Created -= 200;
			// Answering with action "3" moves the expired event to status -2, and the matcher's
			// target action goes back to None.
			state.MissingParams["action"] = "3";
			Assert.True(Engine.RunUntil(() => hosted.Status == -2, 10f));
			Assert.Equal(MenuScenePhotonManager2.TargetAction.None, matcher.targetAction);
			run.Do("press OkDialog.OnDismissButtonPressed", "wait 1");

			var rejected = Challenge("2,0,none");
			state.MissingParams["action"] = "REJECT";
			// The heartbeat press polls for friend events, which brings up the challenge view with
			// its reject button.
			run.Do("press MenuSceneHeartbeatManager.Heartbeat", "wait 1", "press FriendChallengeView.OnRejectButtonPressed", "wait 1");
			Assert.Equal(-1, rejected.Status);

			// The friend's room is set up to match the next challenge's parameters: song 2,
			// difficulty 1 and the name "friend-room".
			friend.CreateRoom("friend-room", new JsonObject { ["f"] = "", ["s"] = "2", ["d"] = "1", ["t"] = "C", ["name"] = "Friend", ["env"] = GlobalVariables.environment }, Human());
			Challenge("2,1,friend-room");
			run.Do("press MenuSceneHeartbeatManager.Heartbeat", "wait 1", "press FriendChallengeView.OnAcceptButtonPressed");
			friend.Await(m => (string)m["op"] == "playerJoined");
			Assert.True(Engine.RunUntil(() => PhotonNetwork.room != null, 5f));
			Assert.Equal("friend-room", PhotonNetwork.room.name);
			// The matcher takes difficulty "1" from the accepted challenge.
			Assert.Equal("1", matcher.difficulty);
			Assert.DoesNotContain(Engine.Exceptions, x => !(x is SocketException));
		}
	}

	[Fact]
	public void BoughtTicketVerifiedThenTheMatcherOpensAnArenaRoomOfItsWinClassAndSplit()
	{
		using (var run = GameRun.IntoMenu())
		using (var other = new OtherPlayer())
		{
			// The ticket is bought with coins, then the play button is pressed and confirmed.
			run.Do("press MenuSceneModeUISet.OnArenaButtonPressed", "wait 3", "press MenuSceneArenaUISet2.OnBuyOrPlayButtonPressed", "wait 1",
				"press PurchaseArenaTicketDialog.OnCoinButtonPressed", "wait 3", "press MenuSceneArenaUISet2.OnBuyOrPlayButtonPressed", "wait 1",
				"press ConfirmDialog.OnPositiveButtonPressed", "wait 6");
			var ticket = GameServer.Server.State.FindAccount(1000).Ticket;
			// Each "name=value" string is split at '=' into a parameter name and its value.
			foreach (var p in new[] { "ticket_id=" + ticket.Id, "win=0", "life=3" }) GameServer.Server.State.MissingParams[p.Split('=')[0]] = p.Split('=')[1];
			// Nothing in the first commit sets the flag; set, the ticket is checked with the server first.
			MenuSceneArenaUISet2.needVerifyTicket = true;
			run.Do("press MenuSceneArenaUISet2.OnBuyOrPlayButtonPressed");
			// The flag is static, so it is cleared right after the press to keep later facts off
			// the verification path.
			MenuSceneArenaUISet2.needVerifyTicket = false;
			Assert.True(Engine.RunUntil(() => PhotonNetwork.room != null, 5f));
			Assert.Contains("verify_arena_ticket", GameServer.Server.Requests);

			// Asking for the lobby returns room lists; the await goes on until a list holds
			// exactly one room, the arena room.
			other.Send(new JsonObject { ["op"] = "lobby" });
			var room = other.Await(m => (string)m["op"] == "rooms" && m["rooms"].AsArray().Count == 1)["rooms"][0]["props"];
			Assert.Equal("A", (string)room["f"]);
			// The room's "Win" is the ticket's match class written as text.
			Assert.Equal("" + GlobalVariables.arenaTicket.GetMatchClass(), (string)room["Win"]);
			Assert.Equal("", (string)room["split"]);
		}
	}

	[Fact]
	public void ChatPeerAuthenticatesWithTheAppItsVersionRegionUserAndEitherSecretOrCustomParameters()
	{
		// ChatPeer is not used directly; it is found by name in the game's assembly and driven
		// through reflection.
		var type = typeof(AbstractUI).Assembly.GetType("ExitGames.Client.Photon.Chat.ChatPeer");
		var peer = (PhotonPeer)Activator.CreateInstance(type, new object[] { null, ConnectionProtocol.Udp });
		var authenticate = type.GetMethod("AuthenticateOnNameServer");
		// Connecting to the address "ns" over Tcp returns false here.
		Assert.False((bool)type.GetMethod("Connect").Invoke(peer, new object[] { "ns", ConnectionProtocol.Tcp }));

		// With an empty user and no authentication values, only the app version, the application
		// id and the region are sent.
		authenticate.Invoke(peer, new object[] { "app", "1.2", "eu", "", null });
		Assert.Equal(OperationCode.Authenticate, peer.LastOperationCode);
		Assert.True(peer.LastSendReliable);
		Assert.Equal(new Dictionary<byte, object> { { ParameterCode.AppVersion, "1.2" }, { ParameterCode.ApplicationId, "app" }, { ParameterCode.Region, "eu" } }, peer.LastOperationParameters);

		var auth = new AuthenticationValues { AuthType = CustomAuthenticationType.Custom, AuthParameters = "u=1", AuthPostData = "data" };
		authenticate.Invoke(peer, new object[] { "app", "1.2", "eu", "me", auth });
		Assert.Equal("me", peer.LastOperationParameters[ParameterCode.UserId]);
		Assert.Equal((byte)CustomAuthenticationType.Custom, peer.LastOperationParameters[ParameterCode.ClientAuthenticationType]);
		Assert.Equal("u=1", peer.LastOperationParameters[ParameterCode.ClientAuthenticationParams]);
		Assert.Equal("data", peer.LastOperationParameters[ParameterCode.ClientAuthenticationData]);

		// Once a secret is set, it is sent in place of the custom parameters and post data, which
		// are left out.
		auth.Secret = "s3";
		authenticate.Invoke(peer, new object[] { "app", "1.2", "eu", "me", auth });
		Assert.Equal("s3", peer.LastOperationParameters[ParameterCode.Secret]);
		Assert.False(peer.LastOperationParameters.ContainsKey(ParameterCode.ClientAuthenticationParams));
		Assert.False(peer.LastOperationParameters.ContainsKey(ParameterCode.ClientAuthenticationData));

		// With AuthType None the secret is still set, yet the request comes down to four
		// parameters.
		auth.AuthType = CustomAuthenticationType.None;
		authenticate.Invoke(peer, new object[] { "app", "1.2", "eu", "me", auth });
		Assert.Equal(4, peer.LastOperationParameters.Count);
	}
}
