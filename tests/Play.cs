using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary> Starts the game as a new run of the program would, with the levels of example/, and plays it. </summary>
static class Play
{
	public const string ConsiderationsText = "ConsiderationsBox/Background/ConsiderationsContainer/ConsiderationsText/Text";

	/// <summary> A new run: no objects, the scripts' static state cleared, no save unless kept; level 0 loaded. </summary>
	public static void Menu(bool keepSave = false)
	{
		Host.Reset();
		// Every static field that is not a constant or readonly goes back to its default, as in a
		// fresh process. Open generic types are skipped because their fields cannot be set.
		foreach (Type type in typeof(EpisodeManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
				field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
		if (!keepSave)
			File.Delete(PlayerPrefs.file);
		// With no URL, the site lock refuses until a test sets an allowed address.
		Application.absoluteURL = string.Empty;
		Application.PageCalls.Clear();
		AudioSource.Played.Clear();
		// Registering again drops any level 1 that Game registered with a setup.
		Levels.Register();
		Application.LoadLevel(0);
		Host.Run(1);
	}

	/// <summary> Level 1 loaded directly after the menu, as Unity's editor plays a scene; setup runs on the built level. </summary>
	public static void Game(Action setup = null)
	{
		Menu();
		if (setup != null)
		{
			// The level builder is private, so it is found by reflection and wrapped so setup runs
			// right after it.
			var build = (Action)Delegate.CreateDelegate(typeof(Action), typeof(Levels).GetMethod("BuildGame", BindingFlags.NonPublic | BindingFlags.Static));
			Host.RegisterLevel(1, "Game", () => { build(); setup(); });
		}
		Application.LoadLevel(1);
		Host.Run(1);
	}

	/// <summary> The object at a path of names from a root, as "Room/SceneBackground". </summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Split(new[] { '/' }, 2);
		// The newest root of that name wins when a reload leaves two. A missing path throws.
		GameObject root = Host.Roots.Last(r => r.name == names[0]);
		return names.Length == 1 ? root : root.transform.Find(names[1]).gameObject;
	}

	public static string Text(string path) { return Find(path).GetComponent<Text>().text; }

	public static string Commentary { get { return Text("Room/Commentary/Text").Trim(); } }

	/// <summary> The room object shown with that sprite. </summary>
	public static GameObject RoomButton(string sprite)
	{
		// Null when no button uses that sprite. It throws if two buttons do.
		return Find("Room/SceneBackground").GetComponentsInChildren<Button>().Select(b => b.gameObject).SingleOrDefault(b => b.GetComponent<Image>().sprite.name == sprite);
	}

	/// <summary> The dialogue's choices on the page shown. </summary>
	public static string[] Choices()
	{
		// Inactive buttons are skipped, so only the choices of the current page are listed.
		return Find("DialogBox").GetComponentsInChildren<Button>().Select(b => b.GetComponentInChildren<Text>().text).ToArray();
	}

	public static void Choose(string choice)
	{
		// Throws when no choice on the shown page has that text.
		Click(Find("DialogBox").GetComponentsInChildren<Button>().First(b => b.GetComponentInChildren<Text>().text == choice).gameObject);
	}

	public static GameObject Item(StringsEnum name) { return InventoryManager.SelectItem(name); }

	/// <summary> The object stands at this position relative to the screen's size. </summary>
	public static void AssertAt(GameObject target, float x, float y)
	{
		// Compared to two decimal places of the pixel position.
		Xunit.Assert.Equal(x * Screen.width, target.transform.localPosition.x, 2);
		Xunit.Assert.Equal(y * Screen.height, target.transform.localPosition.y, 2);
	}

	public static void Click(string path) { Click(Find(path)); }

	public static void Click(GameObject target, float x = 0, float y = 0)
	{
		Host.Click(target, x, y);
		// Each action is followed by one second so fades and tweens finish.
		Host.Run(1);
	}

	public static void Enter(GameObject target)
	{
		Host.Enter(target);
		Host.Run(1);
	}

	public static void Exit(GameObject target)
	{
		Host.Exit(target);
		Host.Run(1);
	}

	/// <summary> From the start of level 1 to the bar: the notebook and Daphne's picture taken, Lora's first words closed. </summary>
	public static void ToTheBar()
	{
		Click(RoomButton("DeskButton"));
		Click("ConsiderationsBox/Background/CloseButton");
		Click(RoomButton("PathButton"));
		Click("ConsiderationsBox/Background/CloseButton");
	}
}
