// The loaders, the server-ip failover, the file downloader and a cache, through the
// game's own code against the game server's stand-in run in-process.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class ServerCallTests
{
	/// <summary>
	/// Each call makes a new GameObject named after the type, so loaders never share an instance.
	/// </summary>
	static T Loader<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	/// <summary>
	/// Runs the engine until the condition holds and fails the test if 20 seconds pass first.
	/// </summary>
	static void Until(System.Func<bool> done)
	{
		Assert.True(Engine.RunUntil(done, 20f));
	}

	/// InitLoader's reply: the global config and the item records.
	static (GlobalConfig config, List<JSONNode> songs, List<JSONNode> items) Init()
	{
		(GlobalConfig, List<JSONNode>, List<JSONNode>) got = default;
		// Only the config, songs and items are kept from the many reply lists; any failure fails
		// the test at once.
		bool done = false;
		Loader<InitLoader>().StartLoading(1000, "token-1000",
			(config, texts, images, news, week, events, player, ticket, playerEvent, missions, progresses, playerItems, songs, arts, items, step, profits, mails, recommendation, hints, credits) =>
			{
				got = (GlobalConfig.CreateFromJson(config), songs, items);
				done = true;
			},
			failure => Assert.Fail("init failed: " + failure.reason));
		Until(() => done);
		return got;
	}

	[Fact]
	public void SignedInitAndDeveloperLoginReachTheirSuccessListenersWithWhatTheyParsed()
	{
		using (var run = new GameRun())
		{
			var init = Init();
			Assert.Equal(GameServer.Server.BaseUrl + "/files/", init.config.resourceUrlPrefix);
			Assert.Equal(new[] { 1, 2, 3 }, init.songs.Select(s => s["id"].AsInt));
			Assert.Equal(5, init.items.Count);
			// The server records each request path, which shows the loader reached the init
			// endpoint.
			Assert.Contains("player/init", GameServer.Server.Requests);

			JSONNode player = null;
			List<JSONNode> progresses = null, playerItems = null;
			Loader<LoginLoader>().StartLogin(LoginLoader.LoginType.Developer, "1000", "TC1000",
				(p, songs, items, missions) => { player = p; progresses = songs; playerItems = items; }, () => Assert.Fail("login failed"));
			Until(() => player != null);
			Assert.Equal(1000, player["player_id"].AsInt);
			Assert.Equal("token-1000", (string)player["access_token"]);
			var account = GameServer.Server.State.FindAccount(1000);
			// The login reply's lists must match the server-side account one for one.
			Assert.Equal(account.Progress.Count, progresses.Count);
			Assert.Equal(account.Items.Count, playerItems.Count);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void FailureReplyBecomesTheServersReasonAndActionAndADownServerFailsToConnect()
	{
		using (var run = new GameRun("TitleScene"))
		{
			ApiFailure failure = null;
			// The token "stale" makes the server answer with a failure, which the loader turns
			// into the SessionExpired reason and the Logout action.
			Loader<CloseMailLoader>().StartLoading(1000, "stale", 1, (p, profits, mails, songs, items, d) => Assert.Fail("closed"), (f, d) => failure = f, null);
			Until(() => failure != null);
			Assert.Equal((ApiFailure.Reason.SessionExpired, ApiFailure.Action.Logout), (failure.reason, failure.action));

			// The failure's dialog carries the server's message; its OK logs the player out.
			GlobalVariables.SetPlayerId(1000);
			ApiFailureHelper.HandleApiFailureAfterDialogDismissed(null, failure);
			run.Do("wait 1");
			Assert.Equal("Session expired", ((UILabel)run.Show("OkDialog.label")).text);
			run.Do("press OkDialog.OnDismissButtonPressed", "wait 2");
			Assert.Equal(0, GlobalVariables.GetPlayerId());

			// With the server stopped, the request cannot connect, and that case maps to a retry
			// prompt rather than a logout.
			GameServer.Server.Stop();
			failure = null;
			Loader<InitLoader>().StartLoading(1000, "token-1000", null, f => failure = f);
			Until(() => failure != null);
			Assert.Equal((ApiFailure.Reason.FailedToConnectToServer, ApiFailure.Action.PromptRetry), (failure.reason, failure.action));
		}
	}

	[Fact]
	public void ServerIpManagerPassesOverAFailingHostAndKeepsTheFetchedHosts()
	{
		using (var run = new GameRun())
		{
			string host = GameServer.Server.BaseUrl;
			// The first host has a path that fails, so the manager has to move on to the second.
			ApiHostHelper.hardcodedServerIps = new[] { host + "/gone", host };
			var go = new GameObject("ips");
			go.AddComponent<GetServerIpLoader>();
			var manager = go.AddComponent<TitleSceneServerIpManager>();
			// After one frame the fetched list is empty but not null.
			Engine.Frame();
			Assert.Empty(ApiHostHelper.fetchedServerIps);
			Until(() => ApiHostHelper.fetchedServerIps != null && ApiHostHelper.fetchedServerIps.Length > 0);
			Assert.Equal(new[] { host }, ApiHostHelper.fetchedServerIps);
			// testingIndex stopping at 1 shows the manager moved past the failing first host.
			Assert.Equal(1, manager.testingIndex);
			Assert.Equal(new[] { host + "/gone", host }, manager.ipToTest);
		}
	}

	[Fact]
	public void DownloadedIconIsUpToDateUntilChangedAndFillsTheItemIconCache()
	{
		using (var run = new GameRun())
		{
			var init = Init();
			GlobalVariables.config = init.config;
			GlobalVariables.items = init.items.Select(Item.CreateFromJson).ToDictionary(i => i.id);
			FileProfile icon = GlobalVariables.items[4].iconProfile;
			// Before any download the icon's file does not match its profile.
			Assert.False(FileDownloader.IsFileUpToDate(icon));

			bool done = false;
			Loader<FileDownloader>().Download(new FileDownloader.Task(icon) { url = init.config.resourceUrlPrefix + icon.url }, () => done = true);
			Until(() => done);
			Assert.True(FileDownloader.IsFileUpToDate(icon, true));

			Sprite sprite = null;
			Loader<ItemIconCache>();
			ItemIconCache.Request(4, s => sprite = s);
			Until(() => sprite != null);
			// The served icon image is 4 pixels wide.
			Assert.Equal(4, sprite.texture.width);
			Assert.True(ItemIconCache.IsCached(4));

			// Appending one byte changes the stored file, so it no longer matches the profile.
			File.AppendAllText(Path.Combine(Application.persistentDataPath, icon.filename), "x");
			Assert.False(FileDownloader.IsFileUpToDate(icon, true));
			ItemIconCache.Flush(0);
		}
	}
}
