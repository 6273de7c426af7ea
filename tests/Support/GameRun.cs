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
