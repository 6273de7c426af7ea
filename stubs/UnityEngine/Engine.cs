// Stand-in for Unity's engine (UnityEngine): Engine, the driver that start/ and tests/ use in place of Unity's player loop (not a Unity type).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly Queue<Action> posts = new Queue<Action>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly List<AsyncOperation> levelOperations = new List<AsyncOperation>();
		internal static int deferDepth;
		internal static double gameTime;
		internal static double levelLoadTime;
		internal static int frameCount;
		internal static string pendingLevel;
		static double fixedTimeAccumulated;
		static long timerSequence;
		static int outsideWork;
		static string dataPath;
		static string resourcesPath;

		sealed class Timer
		{
			public double due;
			public long sequence;
			public MonoBehaviour target;
			public MethodInfo method;     // an Invoke
			public Object toDestroy;      // a Destroy(obj, t)
		}

		// Application.persistentDataPath. Default: env GAME_DATA_PATH, else <current dir>/.gamedata. Created on demand.
		public static string DataPath
		{
			get
			{
				if (dataPath == null)
				{
					string fromEnv = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					dataPath = !string.IsNullOrEmpty(fromEnv) ? fromEnv : Path.Combine(Directory.GetCurrentDirectory(), ".gamedata");
				}
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set
			{
				dataPath = value;
				PlayerPrefs.Reload();
			}
		}

		// Root folder for Resources.Load files. Default: env GAME_RESOURCES_PATH, else 001_Caching/Resources found
		// walking up from the current dir and from AppContext.BaseDirectory (null when there is none).
		public static string ResourcesPath
		{
			get
			{
				if (resourcesPath == null)
				{
					string fromEnv = Environment.GetEnvironmentVariable("GAME_RESOURCES_PATH");
					resourcesPath = !string.IsNullOrEmpty(fromEnv) ? fromEnv : FindUp(Directory.GetCurrentDirectory()) ?? FindUp(AppContext.BaseDirectory);
				}
				return resourcesPath;
			}
			set => resourcesPath = value;
		}

		static string FindUp(string start)
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string candidate = Path.Combine(d.FullName, "001_Caching", "Resources");
				if (Directory.Exists(candidate))
					return candidate;
			}
			return null;
		}

		// Creates the named scene's root objects; set by start/ and tests/.
		public static Action<string> SceneBuilder;

		// URLs passed to Application.OpenURL, oldest first.
		public static readonly List<string> OpenedUrls = new List<string>();

		// Set by Application.Quit.
		public static bool QuitRequested;

		// Exceptions thrown by game code inside messages, Invokes and coroutines (logged, and the frame carries on as in Unity).
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.ToString());
		}

		// ---- scenes, prefabs and resources ----

		// Destroys every object not kept by DontDestroyOnLoad, then builds the scene with Awake/OnEnable
		// deferred until the builder returns, then runs Awake and OnEnable for the new objects.
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && go.InScene && !go.keepOnLoad)
					DestroyNow(go);
			Application.loadedLevelNameValue = name;
			levelLoadTime = gameTime;
			deferDepth++;
			try
			{
				SceneBuilder?.Invoke(name);
			}
			finally
			{
				deferDepth--;
			}
			RefreshAll();
		}

		// What Resources.Load(path) returns before it looks for a file.
		public static void RegisterResource(string path, Object asset) => resources[path] = asset;

		internal static Object Registered(string path) => resources.TryGetValue(path, out Object asset) ? asset : null;

		// An asset GameObject: not in the scene, so neither it nor anything under it gets messages.
		public static GameObject NewPrefab(string name) => new GameObject(name) { isAsset = true };

		// ---- the frame loop ----

		// One frame: main-thread posts; Start; FixedUpdate; Update; coroutines; Invoke and Destroy timers;
		// audio; LateUpdate; end-of-frame coroutines; then a pending level load.
		public static void Frame(float dt = 1f / 60f)
		{
			frameCount++;
			gameTime += dt;
			Time.deltaTimeValue = dt;
			Input.BeginFrame();
			RunPosts();

			foreach (Behaviour b in behaviours.ToArray())
				if (b.isOn && !b.started && !b.destroyed)
				{
					b.started = true;
					Messages.Send(b, "Start");
				}

			fixedTimeAccumulated += dt;
			while (fixedTimeAccumulated >= Time.fixedDeltaTime - 1e-6 && Time.fixedDeltaTime > 0f)
			{
				fixedTimeAccumulated -= Time.fixedDeltaTime;
				Time.deltaTimeValue = Time.fixedDeltaTime;
				SendToStarted("FixedUpdate");
			}
			Time.deltaTimeValue = dt;

			SendToStarted("Update");
			StepCoroutines(false);
			RunTimers();
			foreach (Behaviour b in behaviours.ToArray())
				if (b is AudioSource source && !b.destroyed)
					source.Advance(dt);
			SendToStarted("LateUpdate");
			StepCoroutines(true);
			Input.EndFrame();

			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				AsyncOperation[] operations = levelOperations.ToArray();
				levelOperations.Clear();
				LoadScene(level);
				foreach (AsyncOperation operation in operations)
					operation.done = true;
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		public static void Run(float seconds, float dt = 1f / 60f)
		{
			double end = gameTime + seconds - 1e-6;
			while (gameTime < end)
			{
				WaitForOutsideWork(dt);
				Frame(dt);
			}
		}

		// Runs frames until done() is true (checked before each frame) or maxSeconds of game time pass.
		public static bool RunUntil(Func<bool> done, float maxSeconds, float dt = 1f / 60f)
		{
			double end = gameTime + maxSeconds - 1e-6;
			while (!done())
			{
				if (gameTime >= end)
					return false;
				WaitForOutsideWork(dt);
				Frame(dt);
			}
			return true;
		}

		static void SendToStarted(string message)
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (b.isOn && b.started && !b.destroyed)
					Messages.Send(b, message);
		}

		// ---- main-thread posts and outside work ----

		// Thread-safe: runs a on the main thread at the start of the next Frame.
		public static void Post(Action a)
		{
			lock (posts)
			{
				posts.Enqueue(a);
				Monitor.PulseAll(posts);
			}
		}

		// Posts not yet run.
		public static int Pending
		{
			get
			{
				lock (posts)
					return posts.Count;
			}
		}

		// Runs outside work (network, files) off the main thread; it answers through Post. While any is
		// in flight and nothing is posted, Run/RunUntil let up to one frame of real time pass per frame.
		public static void Background(Func<Task> work)
		{
			Interlocked.Increment(ref outsideWork);
			Task.Run(async () =>
			{
				try
				{
					await work();
				}
				catch (Exception e)
				{
					Post(() => Report(e));
				}
				finally
				{
					Interlocked.Decrement(ref outsideWork);
					lock (posts)
						Monitor.PulseAll(posts);
				}
			});
		}

		static void WaitForOutsideWork(float dt)
		{
			lock (posts)
				if (posts.Count == 0 && Volatile.Read(ref outsideWork) > 0)
					Monitor.Wait(posts, TimeSpan.FromSeconds(dt));
		}

		static void RunPosts()
		{
			Action[] batch;
			lock (posts)
			{
				batch = posts.ToArray();
				posts.Clear();
			}
			foreach (Action a in batch)
			{
				try
				{
					a();
				}
				catch (Exception e)
				{
					Report(e);
				}
			}
		}

		// ---- reset ----

		// Destroys everything (OnDisable/OnDestroy run); clears time, input, invokes, coroutines, posts, registered
		// resources, SceneBuilder, OpenedUrls, QuitRequested, Exceptions and Social.Active; restores the screen size
		// and the random seed; reloads PlayerPrefs from DataPath (unsaved values are lost, as when a program is killed).
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null)
					DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			timers.Clear();
			lock (posts)
				posts.Clear();
			resources.Clear();
			levelOperations.Clear();
			SceneBuilder = null;
			pendingLevel = null;
			deferDepth = 0;
			gameTime = 0;
			levelLoadTime = 0;
			frameCount = 0;
			fixedTimeAccumulated = 0;
			Time.deltaTimeValue = 0f;
			Time.fixedDeltaTime = 0.02f;
			Input.Clear();
			Application.loadedLevelNameValue = "";
			OpenedUrls.Clear();
			QuitRequested = false;
			Exceptions.Clear();
			Screen.width = 1280;
			Screen.height = 720;
			AudioListener.pause = false;
			Social.Restore();
			Random.Reseed();
			PlayerPrefs.Reload();
		}

		// ---- queries and messages ----

		// Live components of type T in the scene.
		public static IEnumerable<T> FindAll<T>() => FindAll(typeof(T)).Cast<T>();

		public static IEnumerable<Component> FindAll(Type t)
		{
			var found = new List<Component>();
			foreach (GameObject go in objects)
				if (go.InScene)
					foreach (Component c in go.components)
						if (t.IsInstanceOfType(c))
							found.Add(c);
			return found;
		}

		// Calls the named method (any access) on every active MonoBehaviour that defines it; a receiver without
		// parameters is called when no overload takes the arguments.
		public static void Broadcast(string message, params object[] args)
		{
			args = args ?? new object[0];
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (!(b is MonoBehaviour) || b.destroyed || !b.gameObject.InScene || !b.gameObject.activeInHierarchy)
					continue;
				MethodInfo method = FindReceiver(b.GetType(), message, args);
				if (method != null)
					Messages.Call(b, method, method.GetParameters().Length == 0 ? null : args);
			}
		}

		static MethodInfo FindReceiver(Type type, string name, object[] args)
		{
			MethodInfo zeroArgs = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0)
						zeroArgs = zeroArgs ?? m;
					else if (ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok))
						return m;
				}
			}
			return zeroArgs;
		}

		// ---- input ----

		// A touch that begins in the next frame and ends in the one after.
		public static void Touch(Vector2 screenPoint) => Input.AddTouch(screenPoint);

		// A touch that begins in the next frame, moves to the second point in the one after, then ends.
		public static void Drag(Vector2 from, Vector2 to) => Input.AddTouch(from, to);

		// A touch that begins in the next frame and stays for that game time (moving evenly to the end point, if
		// one is given), then ends.
		public static void Hold(Vector2 at, float seconds, Vector2? to = null) => Input.AddTouch(at, to, seconds);

		// Input.GetKeyDown(k) is true during the next frame.
		public static void PressKey(KeyCode k) => Input.AddKey(k);

		// ---- lifecycle (used by the other stand-in types) ----

		// Runs Awake/OnEnable/OnDisable as the behaviour's state asks: Awake once when its object is first
		// active in the scene, OnEnable/OnDisable when enabled-and-active changes.
		internal static void UpdateState(Behaviour b)
		{
			if (deferDepth > 0)
				return;
			bool live = !b.destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy;
			if (live && !b.awoken)
			{
				b.awoken = true;
				Messages.Send(b, "Awake");
				live = !b.destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy;
			}
			bool on = live && b.enabledFlag;
			if (on != b.isOn)
			{
				b.isOn = on;
				Messages.Send(b, on ? "OnEnable" : "OnDisable");
			}
		}

		internal static void Refresh(GameObject go)
		{
			if (deferDepth > 0)
				return;
			var found = new List<Behaviour>();
			CollectBehaviours(go.transform, found);
			foreach (Behaviour b in found)
				UpdateState(b);
		}

		static void CollectBehaviours(Transform t, List<Behaviour> found)
		{
			foreach (Component c in t.gameObject.components)
				if (c is Behaviour b)
					found.Add(b);
			foreach (Transform child in t.children)
				CollectBehaviours(child, found);
		}

		static void RefreshAll()
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (!b.destroyed)
					UpdateState(b);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			switch (obj)
			{
				case GameObject go:
					foreach (Transform child in go.transform.children.ToArray())
						DestroyNow(child.gameObject);
					// The components stay listed on the dead object, so code running on after Destroy(gameObject) still finds them.
					foreach (Component c in go.components.ToArray())
						if (!(c is Transform))
							DestroyComponent(c, false);
					go.transform.Attach(null);
					go.transform.destroyed = true;
					go.destroyed = true;
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				case Component c:
					DestroyComponent(c, true);
					break;
				default:
					obj.destroyed = true;
					break;
			}
		}

		static void DestroyComponent(Component c, bool detach)
		{
			if (c is Behaviour b)
			{
				if (b.isOn)
				{
					b.isOn = false;
					Messages.Send(b, "OnDisable");
				}
				if (b.awoken && !b.destroyed)
					Messages.Send(b, "OnDestroy");
			}
			c.destroyed = true;
			if (detach)
				c.gameObject.components.Remove(c);
		}

		internal static void DestroyLater(Object obj, float t)
		{
			if (obj == null)
				return;
			timers.Add(new Timer { due = gameTime + t, sequence = timerSequence++, toDestroy = obj });
		}

		internal static void AddInvoke(MonoBehaviour target, MethodInfo method, float delay)
		{
			timers.Add(new Timer { due = gameTime + delay, sequence = timerSequence++, target = target, method = method });
		}

		internal static bool IsInvoking(MonoBehaviour target, string methodName)
		{
			return timers.Any(t => t.target == target && t.method.Name == methodName);
		}

		static void RunTimers()
		{
			Timer[] dueNow = timers.Where(t => t.due <= gameTime + 1e-6).OrderBy(t => t.due).ThenBy(t => t.sequence).ToArray();
			foreach (Timer t in dueNow)
			{
				timers.Remove(t);
				if (t.toDestroy != null)
					DestroyNow(t.toDestroy);
				else if (t.target != null)
					Messages.Call(t.target, t.method);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			var coroutine = new Coroutine(owner, routine);
			if (!coroutine.OwnerAlive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				coroutine.done = true;
				return coroutine;
			}
			coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done)
					continue;
				if (!c.OwnerAlive)
					c.done = true;
				else if (c.Ready(endOfFrame))
					c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
