// The program's start: it does the engine's part. It loads a scene by name into the engine
// stand-in, runs its frames, and reads typed commands that stand for the user, one a line.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "TitleScene";
		Settings.Apply();
		Engine.SceneBuilder = SceneFiles.Build;
		Engine.LoadScene(scene);
		Commands.Wait(1f);
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			if (!Commands.Run(line)) break;
			if (Engine.QuitRequested) break;
		}
		Engine.Broadcast("OnApplicationQuit");
		Settings.Stop();
		return 0;
	}
}

/// Where the program finds the game's server: GAME_API_HOST (e.g. http://127.0.0.1:5080), or
/// else the game server's stand-in started inside this program on a free port of 127.0.0.1; and
/// Photon's: GAME_PHOTON_SERVER (e.g. 127.0.0.1:5056), or else its stand-in started the same way.
public static class Settings
{
	static bool ownServer, ownPhoton;

	public static string Apply()
	{
		string host = Environment.GetEnvironmentVariable("GAME_API_HOST");
		if (string.IsNullOrEmpty(host))
		{
			host = GameServer.Server.Start(0);
			ownServer = true;
		}
		ApiHostHelper.hardcodedServerIps = new string[] { host.TrimEnd('/') };
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_PHOTON_SERVER")))
		{
			PhotonNetwork.ServerAddress = "127.0.0.1:" + PhotonStandIn.PhotonRoomServer.Start(0);
			ownPhoton = true;
		}
		return host;
	}

	public static void Stop()
	{
		if (PhotonNetwork.connected) PhotonNetwork.Disconnect();
		if (ownServer) GameServer.Server.Stop();
		if (ownPhoton) PhotonStandIn.PhotonRoomServer.Stop();
		ownServer = ownPhoton = false;
	}
}

/// The typed commands: press Class[.member[i]...].Method [args], type Class.field text, slide Class.field value,
/// touch x y [x y] (one finger, or two at once), drag x0 y0 x1 y1 [x0 y0 x1 y1], hold x y seconds [x1 y1]
/// (a touch kept that long, moving evenly to x1 y1 if given), key name (e.g. the back key, Escape), wait seconds,
/// show Class.member[.member...], quit.
public static class Commands
{
	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

	public static TextWriter Out = Console.Out;

	public static bool Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		string[] words = line.Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		try
		{
			switch (words[0])
			{
				case "quit": return false;
				case "wait": Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); return true;
				case "touch":
					var xy = Numbers(rest);
					for (int i = 0; i + 1 < xy.Length; i += 2) Engine.Touch(new Vector2(xy[i], xy[i + 1]));
					Wait(0.1f);
					return true;
				case "hold":
					var h = Numbers(rest);
					Engine.Hold(new Vector2(h[0], h[1]), h[2], h.Length > 4 ? new Vector2(h[3], h[4]) : (Vector2?)null);
					Wait(h[2] + 0.1f);
					return true;
				case "drag":
					var d = Numbers(rest);
					for (int i = 0; i + 3 < d.Length; i += 4) Engine.Drag(new Vector2(d[i], d[i + 1]), new Vector2(d[i + 2], d[i + 3]));
					Wait(0.1f);
					return true;
				case "key": Engine.PressKey(Enum.Parse<KeyCode>(rest)); Wait(0.1f); return true;
				case "press": Press(rest); Wait(0.1f); return true;
				case "type": Type(rest); Wait(0.1f); return true;
				case "slide": Slide(rest); Wait(0.1f); return true;
				case "show": Out.WriteLine(rest + " = " + Describe(Read(rest))); return true;
				default: Out.WriteLine("unknown command: " + words[0]); return true;
			}
		}
		catch (Exception e)
		{
			Out.WriteLine("command failed: " + line + ": " + (e.InnerException ?? e).Message);
			return true;
		}
	}

	static float[] Numbers(string rest) => rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(w => float.Parse(w, System.Globalization.CultureInfo.InvariantCulture)).ToArray();

	/// Runs that much game time (the engine lets answers from servers arrive between frames).
	public static void Wait(float seconds)
	{
		Engine.RunUntil(() => Engine.QuitRequested, seconds);
	}

	static Component Live(string className)
	{
		var type = Wiring.GameType(className) ?? throw new Exception("no class " + className);
		var found = Engine.FindAll(type).FirstOrDefault();
		if (found == null) throw new Exception("no live " + className);
		return found;
	}

	static void Press(string rest)
	{
		string[] words = rest.Split(' ');
		int dot = words[0].LastIndexOf('.');
		// Class.Method on the live component, or a path to the object (e.g. CostDialog2.buttons[2].OnPressed).
		string path = words[0].Substring(0, dot);
		object target = path.Contains('.') ? Read(path) : Live(path);
		string name = words[0].Substring(dot + 1);
		var method = target.GetType().GetMethods(Members).First(m => m.Name == name && m.GetParameters().Length == words.Length - 1 && Walkable(m));
		var args = method.GetParameters().Select((p, i) => Convert(words[i + 1], p.ParameterType)).ToArray();
		method.Invoke(target, args);
	}

	static object Convert(string text, System.Type type)
	{
		if (type.IsEnum) return Enum.Parse(type, text);
		// An action given by name: running it prints that it ran.
		if (type == typeof(Action)) return (Action)(() => Out.WriteLine("action " + text + " ran"));
		// A JSON word for a type the game reads with CreateFromJson, or a JSON array for a list of them.
		var element = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) ? type.GetGenericArguments()[0] : type;
		var fromJson = element.GetMethod("CreateFromJson", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(SimpleJSON.JSONNode) }, null);
		if (fromJson != null && (text.StartsWith("{") || text.StartsWith("[")))
		{
			var json = SimpleJSON.JSON.Parse(text);
			if (element == type) return fromJson.Invoke(null, new object[] { json });
			var list = (System.Collections.IList)Activator.CreateInstance(type);
			foreach (SimpleJSON.JSONNode item in json.AsArray) list.Add(fromJson.Invoke(null, new object[] { item }));
			return list;
		}
		return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	static void Type(string rest)
	{
		string[] words = rest.Split(new[] { ' ' }, 2);
		var input = Read(words[0]) as UIInput ?? throw new Exception(words[0] + " is no UIInput");
		input.value = words.Length > 1 ? words[1] : "";
	}

	/// Moves the slider held in that field to a value (0 to 1); its handler is pressed next, as NGUI's
	/// value-change event calls it.
	static void Slide(string rest)
	{
		string[] words = rest.Split(' ');
		var slider = Read(words[0]) as UIProgressBar ?? throw new Exception(words[0] + " is no UISlider");
		slider.value = float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
	}

	/// Reads Class.member.member... [args]: a live component's (or a class's static) field, property
	/// or method (the last one may take the arguments given after the path).
	public static object Read(string line)
	{
		string[] words = line.Split(' ');
		string[] parts = words[0].Split('.');
		// member[i]: that element of a list or array.
		int[] index = parts.Select(p => p.EndsWith("]") ? int.Parse(p.Substring(p.IndexOf('[') + 1).TrimEnd(']')) : -1).ToArray();
		parts = parts.Select(p => p.EndsWith("]") ? p.Substring(0, p.IndexOf('[')) : p).ToArray();
		var type = Wiring.GameType(parts[0]) ?? throw new Exception("no class " + parts[0]);
		object value = null;
		var first = type.GetMember(parts[1], Members).FirstOrDefault();
		bool isStatic = first is FieldInfo f && f.IsStatic || first is PropertyInfo p && p.GetGetMethod(true).IsStatic || first is MethodInfo m && m.IsStatic;
		if (!isStatic) value = Live(parts[0]);
		for (int i = 1; i < parts.Length; i++)
		{
			var owner = value == null ? type : value.GetType();
			var member = owner.GetMember(parts[i], Members).FirstOrDefault(Walkable) ?? throw new Exception("no member " + parts[i] + " on " + owner.Name);
			if (member is FieldInfo field) value = field.GetValue(value);
			else if (member is PropertyInfo property) value = property.GetValue(value);
			else if (member is MethodInfo)
			{
				var method = owner.GetMethods(Members).First(m => m.Name == parts[i] && m.GetParameters().Length == (i == parts.Length - 1 ? words.Length - 1 : 0) && Walkable(m));
				value = method.Invoke(value, method.GetParameters().Select((p, k) => Convert(words[k + 1], p.ParameterType)).ToArray());
			}
			if (index[i] >= 0) value = ((System.Collections.IList)value)[index[i]];
		}
		return value;
	}

	/// A typed path walks the members of the game's and the stand-ins' own types, and of collections and
	/// values (List.Count, string.Length); never reflection's (GetType, Assembly, FieldInfo, a delegate's
	/// Method), so no typed command reaches what only a test's own call may set.
	static bool Walkable(MemberInfo m) => m.DeclaringType.Assembly == typeof(AbstractUI).Assembly || m.DeclaringType.Assembly == typeof(Engine).Assembly
		|| m.DeclaringType.IsValueType || m.DeclaringType == typeof(string) || m.DeclaringType.Namespace.StartsWith("System.Collections");

	public static string Describe(object value)
	{
		if (value == null || value is UnityEngine.Object o && o == null) return "null";
		if (value is UILabel label) return "\"" + label.text + "\"";
		if (value is UIInput input) return "\"" + input.value + "\"";
		if (value is string s) return "\"" + s + "\"";
		if (value is GameObject go) return go.name + (go.activeInHierarchy ? " (active)" : " (inactive)");
		if (value is Component c) return c.GetType().Name + " on " + c.gameObject.name + (c.gameObject.activeInHierarchy ? " (active)" : " (inactive)");
		if (value is System.Collections.IEnumerable list && !(value is string))
		{
			return "[" + string.Join(", ", list.Cast<object>().Select(Describe)) + "]";
		}
		return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
	}
}
