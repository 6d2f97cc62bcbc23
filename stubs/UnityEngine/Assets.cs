// Stand-in for the Unity engine (not Unity's code): assets from the Resources folder, sound, cursor, page and
// saved preferences. The devices and the page only record what they are asked, for the host and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object
	{
	}

	public class Texture2D : Object
	{
		internal int width, height;
		internal byte[] rgba;

		/// <summary> The pixel at x, y from the bottom left, coordinates clamped. </summary>
		public Color GetPixel(int x, int y)
		{
			x = Math.Clamp(x, 0, width - 1);
			y = Math.Clamp(y, 0, height - 1);
			int i = ((height - 1 - y) * width + x) * 4;
			return new Color(rgba[i] / 255f, rgba[i + 1] / 255f, rgba[i + 2] / 255f, rgba[i + 3] / 255f);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
		public Rect textureRect { get { return new Rect(0, 0, texture.width, texture.height); } }
		/// <summary>
		/// This is always zero here, whereas Unity returns the sprite's nine-slice border.
		/// </summary>
		public Vector4 border { get { return new Vector4(); } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			Object asset;
			if (loaded.TryGetValue(key, out asset))
				return asset;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string extension = new[] { ".xml", ".txt", ".png", ".wav", ".ogg" }.FirstOrDefault(e => File.Exists(file + e) && (type == typeof(Object)
				|| (e == ".png") == (type == typeof(Sprite) || type == typeof(Texture2D)) && (e == ".xml" || e == ".txt") == (type == typeof(TextAsset))));
			if (extension == ".xml" || extension == ".txt")
				asset = new TextAsset { text = File.ReadAllText(file + extension) };
			else if (extension == ".png" && type == typeof(Sprite))
				asset = new Sprite { texture = LoadTexture(file + extension, path) };
			else if (extension == ".png")
				asset = LoadTexture(file + extension, path);
			else if (extension != null)
				asset = new AudioClip();
			if (asset == null || !type.IsInstanceOfType(asset))
				return null;
			asset.name = Path.GetFileName(path);
			loaded[key] = asset;
			return asset;
		}

		static Texture2D LoadTexture(string file, string path)
		{
			ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
			return new Texture2D { name = Path.GetFileName(path), width = image.Width, height = image.Height, rgba = image.Data };
		}
	}

	public class AudioSource : Behaviour
	{
		/// <summary> The names of the clips played with PlayClipAtPoint, in order. </summary>
		public static readonly List<string> Played = new List<string>();

		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool playOnAwake = true;

		public bool isPlaying { get; private set; }

		void Awake()
		{
			if (playOnAwake)
				Play();
		}

		/// <summary>
		/// isPlaying stays true until Stop is called, whereas in Unity it turns false when a
		/// non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }

		public void Stop() { isPlaying = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Played.Add(clip == null ? null : clip.name); }
	}

	public static class Cursor
	{
		/// <summary> The cursor set last. </summary>
		public static Texture2D Current { get; private set; }

		/// <summary>
		/// Only the texture is kept; the hotspot and mode are ignored, unlike Unity, which applies
		/// both.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Current = texture; }
	}

	public static class Application
	{
		/// <summary> The calls made to the page, in order. </summary>
		public static readonly List<string> PageCalls = new List<string>();

		/// <summary> The page's address: empty, as in a standalone player. </summary>
		public static string absoluteURL { get; internal set; } = string.Empty;

		public static void LoadLevel(int index) { Host.RequestLevel(index); }

		public static void LoadLevel(string name) { Host.RequestLevel(name); }

		public static void ExternalEval(string script) { PageCalls.Add(script); }

		public static void ExternalCall(string functionName, params object[] args) { PageCalls.Add(string.Format("{0}({1})", functionName, string.Join(", ", args))); }

		public static void OpenURL(string url) { PageCalls.Add("open " + url); }
	}

	public static class PlayerPrefs
	{
		internal static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		static Dictionary<string, string> Read()
		{
			if (!File.Exists(file))
				return new Dictionary<string, string>();
			return File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]);
		}

		public static string GetString(string key)
		{
			string value;
			return Read().TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			var prefs = Read();
			prefs[key] = value;
			// Every SetString rewrites the file at once, whereas Unity keeps changes in memory
			// until PlayerPrefs.Save or quitting.
			File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public static class GUILayout
	{
		/// <summary> The labels and buttons of this frame's OnGUI. </summary>
		public static readonly List<string> Shown = new List<string>();

		public static void Label(string text) { Shown.Add(text); }

		public static bool Button(string text)
		{
			Shown.Add(text);
			return text == Host.guiClick;
		}

		public static void BeginHorizontal() { }

		public static void EndHorizontal() { }
	}
}
