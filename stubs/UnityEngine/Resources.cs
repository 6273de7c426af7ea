// Stand-in for Unity's engine (UnityEngine): Resources (Engine-registered assets, then files under Engine.ResourcesPath) and TextAsset.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class TextAsset : Object
	{
		readonly string textValue;

		// Stand-in constructor for start/ and tests/.
		public TextAsset(string text) { textValue = text ?? ""; }

		public string text => textValue;
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };
		static readonly string[] imageExtensions = { ".png", ".jpg" };

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		// Null when nothing is found.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			Object registered = Engine.Registered(path);
			if (registered != null && type.IsInstanceOfType(registered))
				return registered;
			string root = Engine.ResourcesPath;
			if (root == null || path == null)
				return null;
			string basePath = Path.Combine(root, path);
			string name = Path.GetFileName(path);
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = Existing(basePath, textExtensions);
				if (file != null)
					return new TextAsset(File.ReadAllText(file, Encoding.UTF8)) { name = name };
			}
			if (type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite))
			{
				string file = Existing(basePath, imageExtensions);
				if (file != null)
				{
					ImageFile.TryGetSize(File.ReadAllBytes(file), out int w, out int h);
					var texture = new Texture2D(w, h) { name = name };
					if (type == typeof(Sprite))
						return Sprite.Create(texture, new Rect(0f, 0f, w, h), new Vector2(0.5f, 0.5f));
					return texture;
				}
			}
			if (type.IsAssignableFrom(typeof(AudioClip)))
			{
				string file = Existing(basePath, new[] { ".wav" });
				if (file != null)
					return AudioClip.FromBytes(name, File.ReadAllBytes(file));
			}
			return null;
		}

		static string Existing(string basePath, string[] extensions)
		{
			foreach (string extension in extensions)
				if (File.Exists(basePath + extension))
					return basePath + extension;
			return null;
		}

		/// <summary>
		/// Loads at once and hands back a request already marked done, whereas Unity loads in the
		/// background and finishes on a later frame.
		/// </summary>
		public static ResourceRequest LoadAsync(string path)
		{
			return new ResourceRequest { loaded = Load(path), done = true };
		}

		/// <summary>
		/// Frees nothing here, whereas Unity unloads assets that nothing references any more.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
	}
}
