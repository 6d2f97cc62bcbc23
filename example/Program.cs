/*
 * Drives the game from the console. It registers the levels, requests level 0 or the Samples
 * level, and runs one second of frames so the pending level is built before the first listing.
 * Each command line queues input with Host, runs frames (one second by default) and prints the
 * active object tree again. The numbers shown next to selectables index the buttons list, so a
 * command refers to the listing printed just before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part of Unity. Loads level 0 (or the iTween samples' level, given "Samples"), shows the
/// screen, then reads one command a line (click N [X Y], enter N, exit N, key K, gui LABEL, wait S, quit), runs about
/// a second of frames and shows the screen again.
/// </summary>
public static class Program
{
	static List<GameObject> buttons = new List<GameObject>();

	public static void Main(string[] args)
	{
		Levels.Register();
		if (args.Length > 0 && args[0] == "Samples")
			Application.LoadLevel("Samples");
		else
			Application.LoadLevel(0);
		// LoadLevel only records the request; the level is built at the start of the first frame
		// run here.
		Host.Run(1);
		Show();
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			try
			{
				float seconds = 1;
				// Offsets are read only when both X and Y are given: "click 2 5" clicks object 2
				// at offset zero, while "click 2 5 -3" clicks it at offset (5, -3).
				if (words[0] == "click")
					Host.Click(buttons[int.Parse(words[1])], words.Length > 3 ? float.Parse(words[2]) : 0, words.Length > 3 ? float.Parse(words[3]) : 0);
				else if (words[0] == "enter")
					Host.Enter(buttons[int.Parse(words[1])]);
				else if (words[0] == "exit")
					Host.Exit(buttons[int.Parse(words[1])]);
				else if (words[0] == "key")
					Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				else if (words[0] == "gui")
					Host.ClickGui(line.Trim().Substring(3).Trim());
				else if (words[0] == "wait")
					seconds = float.Parse(words[1]);
				else
					throw new FormatException("unknown command: " + words[0]);
				// "wait" only changes how long this runs. Any other command queues input that Host
				// applies during the first of these frames.
				Host.Run(seconds);
				Show();
			}
			catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is IndexOutOfRangeException)
			{
				// A missing word throws IndexOutOfRangeException, and a wrong N throws
				// ArgumentOutOfRangeException, which is an ArgumentException, so both end up here
				// rather than stopping the loop.
				Console.Error.WriteLine("Commands: click N [X Y], enter N, exit N, key K, gui LABEL, wait S, quit. " + ex.Message);
			}
		}
	}

	static void Show()
	{
		// Indices restart with each listing, so old numbers are no longer valid.
		buttons.Clear();
		Console.WriteLine("----------------------------------------");
		foreach (GameObject root in Host.Roots.ToArray())
			Show(root, false);
		GameObject sample = Host.Roots.FirstOrDefault(r => r.name == "Sample");
		if (sample != null)
			Console.WriteLine(string.Format("sample: position x {0:0.00}, rotation x {1:0}", sample.transform.localPosition.x, sample.transform.localEulerAngles.x));
		Console.WriteLine("cursor: " + (Cursor.Current == null ? "none" : Cursor.Current.name));
		AudioSource music = EpisodeManager.MusicPlayer;
		if (music != null)
			Console.WriteLine(string.Format("music: {0} ({1})", music.clip == null ? "none" : music.clip.name, music.isPlaying ? "playing" : "stopped"));
		foreach (string sound in AudioSource.Played)
			Console.WriteLine("sound: " + sound);
		// Sounds and page calls are emptied once printed, so each shows once. GUI labels are not
		// emptied here because Host clears them before each OnGUI pass.
		AudioSource.Played.Clear();
		foreach (string call in Application.PageCalls)
			Console.WriteLine("page: " + call);
		Application.PageCalls.Clear();
		foreach (string label in GUILayout.Shown)
			Console.WriteLine("gui: " + label);
	}

	static void Show(GameObject go, bool inButton)
	{
		// An inactive object hides its whole subtree.
		if (!go.activeInHierarchy)
			return;
		Selectable selectable = go.GetComponent<Selectable>();
		if (selectable != null)
		{
			buttons.Add(go);
			Text label = go.GetComponentInChildren<Text>();
			Image image = go.GetComponent<Image>();
			// The label is the first Text on the object or its children, else the Image's sprite
			// name, else the object's name.
			string text = label != null ? label.text : image != null && image.sprite != null ? image.sprite.name : go.name;
			Toggle toggle = selectable as Toggle;
			Console.WriteLine(string.Format("[{0}] {1}{2}{3}", buttons.Count - 1, Clean(text), selectable.interactable ? "" : " (not interactable)", toggle != null && toggle.isOn ? " (on)" : ""));
			// From here down, texts and pictures inside the selectable are not printed as separate
			// lines.
			inButton = true;
		}
		else if (!inButton)
		{
			Text text = go.GetComponent<Text>();
			if (text != null && !string.IsNullOrEmpty(text.text))
				Console.WriteLine(Clean(text.text));
			Image image = go.GetComponent<Image>();
			if (image != null && image.sprite != null)
				Console.WriteLine(string.Format("picture: {0} ({1})", image.sprite.name, go.name));
		}
		for (int i = 0; i < go.transform.childCount; i++)
			Show(go.transform.GetChild(i).gameObject, inButton);
	}

	static string Clean(string text)
	{
		// For example, "A\n  B \n\n" becomes "A | B".
		return string.Join(" | ", text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
	}
}
