// Test support: the program's start, run inside the test against a fresh data folder and the game
// server's stand-in, with the typed commands the start program reads.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public GameRun(string scene = null, Action<GameServer.GameState> seed = null)
	{
		Engine.Reset();
		Engine.DataPath = DataPath;
		Engine.Reset();
		GameServer.Server.State = null;
		Settings.Apply();
		seed?.Invoke(GameServer.Server.State);
		Engine.SceneBuilder = SceneFiles.Build;
		if (scene != null) Engine.LoadScene(scene);
	}

	/// The title's tap to play, into the menu as the server's session player (the seed's 1000).
	public static GameRun IntoMenu(Action<GameServer.GameState> seed = null)
	{
		SceneParameters.Menu.state = MenuScene.State.Mode;
		var run = new GameRun("TitleScene", seed);
		run.Do("wait 1", "press TitleSceneTapToPlayPanel.OnPressed", "wait 10");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		return run;
	}

	/// Into the menu and through the on-enter chain (news page, the init reply's profit summaries) up to the
	/// calibration prompt.
	public static GameRun EnterMenu(Action<GameServer.GameState> seed = null)
	{
		MenuSceneDialogChainOnEnter.shownNewsPopup = false;
		UniWebView.LoadedUrls.Clear();
		var run = IntoMenu(seed);
		// The on-enter chain is started by a hidden Invoke name, which calls nothing here; the press stands in for it.
		run.Do("press MenuSceneDialogChainOnEnter.AttemptPopup", "wait 1");
		run.Do("press WebViewScreen.OnCloseButtonPressed", "wait 2", "press ProfitSummaryDialog.OnNextButtonPressed", "wait 2");
		return run;
	}

	/// The last profit summary and the calibration prompt refused (the server's recommendation shows next).
	public void CloseChain()
	{
		Do("press ProfitSummaryDialog.OnNextButtonPressed", "wait 2", "press ConfirmDialog.OnNegativeButtonPressed", "wait 2");
	}

	/// The seed player's Play recommendation (song 1, Easy) accepted: a normal casual match waits for an opponent.
	public static GameRun IntoRecommendedMatch(Action<GameServer.GameState> seed = null)
	{
		var run = EnterMenu(seed);
		run.CloseChain();
		run.Do("press PlayRecommendationDialog.OnPositiveButtonPressed", "wait 3");
		return run;
	}

	/// The recommended match's skip: a solo play of song 1, Easy, created and started, in the GameScene.
	public static GameRun IntoPlay(Action<GameServer.GameState> seed = null)
	{
		var run = IntoRecommendedMatch(seed);
		run.Do("press MenuSceneMatchPanel.OnSkipButtonPressed");
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "GameScene", 15f));
		return run;
	}

	/// Runs typed commands as the start program does; a command that fails fails the test.
	public void Do(params string[] commands)
	{
		var written = new StringWriter();
		Commands.Out = written;
		try
		{
			foreach (var command in commands) Commands.Run(command);
		}
		finally
		{
			Commands.Out = Console.Out;
		}
		Assert.DoesNotContain("command failed", written.ToString());
	}

	public object Show(string path)
	{
		return Commands.Read(path);
	}

	public void Dispose()
	{
		Settings.Stop();
		Engine.Reset();
		GameServer.Server.State = null;
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
