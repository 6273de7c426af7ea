// Stand-in for Unity's engine (UnityEngine): Application, Time, Screen, SystemInfo, Debug and their enums.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public static class Application
	{
		internal static string loadedLevelNameValue = "";

		// A desktop platform: the game's Android/iOS branches stay off.
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		public static string persistentDataPath => Engine.DataPath;

		public static string loadedLevelName => loadedLevelNameValue;

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// Always reachable over a local network here, unlike Unity, which reports the device's
		/// actual connection.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

		// The level loads at the end of the current frame.
		public static void LoadLevel(string name) => Engine.pendingLevel = name;

		public static AsyncOperation LoadLevelAsync(string name)
		{
			var operation = new AsyncOperation();
			Engine.levelOperations.Add(operation);
			Engine.pendingLevel = name;
			return operation;
		}

		public static void OpenURL(string url)
		{
			// Only prints and records the URL, where Unity opens it in the system's browser.
			Console.WriteLine("OpenURL " + url);
			Engine.OpenedUrls.Add(url);
		}

		public static void Quit()
		{
			Console.WriteLine("Quit");
			PlayerPrefs.Save();
			Engine.QuitRequested = true;
		}
	}

	// Game time, advanced only by Engine.Frame.
	public static class Time
	{
		internal static float deltaTimeValue;

		public static float deltaTime => deltaTimeValue;
		public static float time => (float)Engine.gameTime;
		/// <summary>
		/// Follows game time here, so it stands still between frames; in Unity it counts real
		/// seconds.
		/// </summary>
		public static float realtimeSinceStartup => (float)Engine.gameTime;
		public static float timeSinceLevelLoad => (float)(Engine.gameTime - Engine.levelLoadTime);
		public static int frameCount => Engine.frameCount;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// The setters of width and height are for start/ and tests/.
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// The model name and memory size are fixed here, where Unity reports the real device's.
		/// </summary>
		public static string deviceModel => "StandIn";
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static int systemMemorySize => 4096;

		// A GUID made once per DataPath and kept in DataPath/DeviceId.txt.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Engine.DataPath, "DeviceId.txt");
				if (File.Exists(file))
					return File.ReadAllText(file).Trim();
				string id = Guid.NewGuid().ToString("N");
				File.WriteAllText(file, id);
				return id;
			}
		}
	}

	// Writes to standard output.
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(Text(message));
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
		public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));

		static string Text(object message) => message?.ToString() ?? "Null";
	}
}
