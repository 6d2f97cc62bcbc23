/*
 * End-to-end game tests that drive the level through the Play helpers. Each test starts a fresh
 * run with Play.Game or Play.Menu, then clicks, hovers and presses keys through Host. It then
 * checks the scene objects, the static manager state, the sounds recorded in AudioSource.Played
 * and the saved game. Play.Menu clears every writable static field of the game's assembly and,
 * unless told to keep it, deletes the PlayerPrefs file, so each test begins from that cleared
 * state rather than from what an earlier test left. Saved reads the save back for the assertions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
	[Fact]
	public void J7_LevelStartFadesDrawsTheStartingRoomAndAppliesTheDebugSettings()
	{
		// Level 1 is loaded by hand instead of through Play.Game, because Play.Game runs the host
		// on after loading. Here only one frame runs, so the fade object can still be checked.
		Play.Menu();
		Application.LoadLevel(1);
		Host.RunFrame();
		GameObject fade = Host.Roots.Single(r => r.name == "Fade(Clone)");
		// The fade's first child covers the whole screen. Comparing the ToString forms compares
		// the two vectors as they print, not by exact float equality.
		Assert.Equal(new Vector2(Screen.width, Screen.height).ToString(), ((RectTransform)fade.transform.GetChild(0)).sizeDelta.ToString());
		Host.Run(1);
		// After this run the fade has removed itself, so the room below it can be hovered.
		Assert.DoesNotContain(Host.Roots, r => r.name == "Fade(Clone)");
		Assert.Equal("DefaultCursor", Cursor.Current.name);
		Assert.Equal("RoomABackground", Play.Find("Room/SceneBackground").GetComponent<Image>().sprite.name);
		// AssertAt multiplies the fractions by Screen.width and Screen.height, so the desk's local
		// position must be -0.25 of the width and 0.1 of the height, to two decimals.
		Play.AssertAt(Play.RoomButton("DeskButton"), -0.25f, 0.1f);
		Play.Enter(Play.Find("Room/SceneBackground"));
		Assert.Equal("Mr Gilbert's office. Rain taps on the window.", Play.Commentary);
		Assert.Equal("RoomAMusic", EpisodeManager.MusicPlayer.clip.name);
		Assert.True(EpisodeManager.MusicPlayer.isPlaying);
		Assert.Equal(1, EpisodeManager.MusicPlayer.volume, 3);

		// Play.Game registers level 1 again as BuildGame followed by this setup. The debug fields
		// are therefore set on the built level before it first runs.
		Play.Game(() =>
		{
			var debug = Play.Find("GameManager").GetComponent<DebugBehaviour>();
			debug.debugMode = true;
			debug.enableSound = true;
			debug.aEvents = new[] { false, true };
			debug.insertMagnifyngGlass = true;
			debug.insertBlocNotes = true;
			debug.insertDaphneNote1 = true;
		});
		// The asserts read the setup back: music stays off while sound is on, and aEvents index 1
		// turns on Events.A1. The three insert flags give the magnifying glass, the notebook and a
		// Daphne page holding note level 1.
		Assert.False(EpisodeManager.MusicEnabled);
		Assert.True(EpisodeManager.SoundEnabled);
		Assert.True(EventManager.EventStatusList[(int)Events.A1]);
		Assert.NotNull(Play.Item(StringsEnum.MagnifyingGlass));
		Assert.NotNull(Play.Item(StringsEnum.BlocNotes));
		Assert.Equal(new[] { 1 }, BlocNotesManager.BlocNotesPages.Single().GetComponent<BlocNotesPageBehaviour>().NoteLevelList);
	}

	[Fact]
	public void J8_HoverShowsTheTextOfRoomObjectsItemsAndSceneButtonsAndLeavingRestoresTheDefault()
	{
		// Hovering a room button, an inventory item or the thinking button each replaces the
		// commentary line, and leaving restores the default text. Commentary trims the text before
		// it is compared.
		Play.Game();
		Play.Enter(Play.RoomButton("DeskButton"));
		Assert.Equal("The desk, covered in papers.", Play.Commentary);
		Play.Exit(Play.RoomButton("DeskButton"));
		Assert.Equal("Mr Gilbert looks around.", Play.Commentary);
		// The desk click puts Daphne's picture into the inventory so that it can be hovered.
		Play.Click(Play.RoomButton("DeskButton"));
		Play.Enter(Play.Item(StringsEnum.DaphnePicture));
		Assert.Equal("Daphne's picture", Play.Commentary);
		Play.Enter(Play.Find("Room/ThinkingButton"));
		Assert.Equal("Think for a moment.", Play.Commentary);
		Play.Exit(Play.Find("Room/ThinkingButton"));
		Assert.Equal("Mr Gilbert looks around.", Play.Commentary);
	}

	[Fact]
	public void J9_RoomObjectsRunTheirClickActions()
	{
		Play.Game();
		// ToTheBar takes the notebook and the picture from the desk and follows the path into
		// RoomB.
		Play.ToTheBar();
		Assert.True(EventManager.EventStatusList[(int)Events.B0]);
		Assert.Equal("RoomBMusic", EpisodeManager.MusicPlayer.clip.name);
		Assert.Equal(0.5f, EpisodeManager.MusicPlayer.volume, 3);
		// The save already names RoomB, so the save is written by the time the room has changed.
		Assert.Equal("RoomB", Saved().ActiveRoomName);

		// Two clicks on the peanuts leave exactly one Peanuts item. Together they also add the
		// MrGilbert page, switch the music to MoraxMusic and set event D1.
		Play.Click(Play.RoomButton("PeanutsButton"));
		Play.Click(Play.RoomButton("PeanutsButton"));
		Assert.Single(InventoryManager.InventoryItems, i => i.GetComponent<InventoryItemBehaviour>().ItemName == StringsEnum.Peanuts);
		Assert.Contains(BlocNotesManager.BlocNotesPages, p => p.GetComponent<BlocNotesPageBehaviour>().PageName == StringsEnum.MrGilbert);
		Assert.Equal("MoraxMusic", EpisodeManager.MusicPlayer.clip.name);
		Assert.True(EventManager.EventStatusList[(int)Events.D1]);

		// Played is cleared so that the Contains check below sees only what the painting click
		// played.
		AudioSource.Played.Clear();
		Play.Click(Play.RoomButton("LopsidedPaintingButton"));
		Assert.Equal("LopsidedPainting", Play.Find("ExaminePictureBox/Background/ConsiderationsContainer/PictureImage").GetComponent<Image>().sprite.name);
		Assert.Equal("A painting of a storm over Ampudia.", Play.Text("ExaminePictureBox/Background/ConsiderationsContainer/ConsiderationsText/Text"));
		Assert.Contains("HellteethRoarSound", AudioSource.Played);

		// A Lora page is added first so that giving away the peanuts can be seen to delete it.
		BlocNotesManager.AddNote(StringsEnum.Lora, 0);
		// With Daphne's picture selected, the window click only drops the selection and the
		// peanuts stay.
		Play.Click(Play.Item(StringsEnum.DaphnePicture));
		Play.Click(Play.RoomButton("SmallWindowButton"));
		Assert.Null(InventoryManager.Selected);
		Assert.NotNull(Play.Item(StringsEnum.Peanuts));
		// In examine mode the window click only ends examine mode. The third click, with nothing
		// selected and examine off, uses up the peanuts, deletes the Lora page and moves the
		// peanuts button to (0.1, -0.3) of the screen.
		Play.Click("Room/ExamineButton");
		Play.Click(Play.RoomButton("SmallWindowButton"));
		Assert.False(InventoryManager.ExamineActive);
		Assert.NotNull(Play.Item(StringsEnum.Peanuts));
		Play.Click(Play.RoomButton("SmallWindowButton"));
		Assert.Null(Play.Item(StringsEnum.Peanuts));
		Assert.DoesNotContain(BlocNotesManager.BlocNotesPages, p => p.GetComponent<BlocNotesPageBehaviour>().PageName == StringsEnum.Lora);
		Play.AssertAt(Play.RoomButton("PeanutsButton"), 0.1f, -0.3f);

		// After the file is deleted, leaving for RoomA still leaves RoomB in the saved game, so
		// this exit does not write a new save.
		System.IO.File.Delete(PlayerPrefs.file);
		Play.Click(Play.RoomButton("ExitButton"));
		Assert.Equal("RoomA", EpisodeManager.ActiveRoomName);
		Assert.Equal("RoomB", Saved().ActiveRoomName);
	}

	[Fact]
	public void J10_RoomsChangeFromARoomButtonADialogueChoiceAndAnInteractionAndTheInventoryStays()
	{
		Play.Game();
		Play.ToTheBar();
		Assert.Equal("RoomB", EpisodeManager.ActiveRoomName);
		Assert.NotNull(Play.RoomButton("SafeButton"));
		// Two inventory buttons here: the notebook and Daphne's picture.
		Assert.Equal(2, Play.Find("Room/Inventory/InventoryPanel").GetComponentsInChildren<Button>().Length);
		// The exit brings the player back to RoomA, so the dialogue route to RoomB is tried from
		// the office.
		Play.Click(Play.RoomButton("ExitButton"));
		Play.Click(Play.RoomButton("DaphneButton"));
		// This choice moves to RoomB and goes straight on into Lora's dialogue. The choices there
		// lead back to the office.
		Play.Choose("Let's go to the Trembling Stars.");
		Assert.Equal("RoomB", EpisodeManager.ActiveRoomName);
		Assert.Equal("Lora", Play.Text("DialogBox/Background/DialogueContainer/NameContainer/Text"));
		Play.Choose("Who is following you?");
		Play.Choose("Back to the office.");
		Assert.Equal("RoomA", EpisodeManager.ActiveRoomName);
		// With the green key selected, clicking Daphne's button moves to RoomB. The key then makes
		// a third inventory button, so the inventory survives the room change.
		InventoryManager.InsertItem(StringsEnum.GreenKey, StringsEnum.GreenKeyDescription, ResourcesEnum.GreenKey);
		Play.Click(Play.Item(StringsEnum.GreenKey));
		Play.Click(Play.RoomButton("DaphneButton"));
		Assert.Equal("RoomB", EpisodeManager.ActiveRoomName);
		Assert.Equal(3, Play.Find("Room/Inventory/InventoryPanel").GetComponentsInChildren<Button>().Length);
	}

	[Fact]
	public void J11_DialoguesShowTheirStepsFilterAndPageTheChoicesAndRunTheStepEffects()
	{
		Play.Game();
		AudioSource.Played.Clear();
		// Opening the first talk with Daphne already sets A1, adds the Daphne notebook page and
		// plays the writing sound.
		Play.Click(Play.RoomButton("DaphneButton"));
		Assert.Equal("Daphne", Play.Text("DialogBox/Background/DialogueContainer/NameContainer/Text"));
		Assert.Equal("Daphne", Play.Find("DialogBox/Background/DialogueContainer/PortraitContainer/Image").GetComponent<Image>().sprite.name);
		// The dialogue text begins with a newline, which Play.Text returns untrimmed.
		Assert.Equal("\nGood morning, Mr Gilbert. Lora called again.\nShe sounded scared.", Play.Text("DialogBox/Background/DialogueContainer/DialogueText/Text"));
		Assert.Equal(new[] { "Tell me everything.", "Where is your picture?", "Let's go to the Trembling Stars.", "I am done for today." }, Play.Choices());
		Assert.True(EventManager.EventStatusList[(int)Events.A1]);
		Assert.Equal(StringsEnum.Daphne, BlocNotesManager.BlocNotesPages.Single().GetComponent<BlocNotesPageBehaviour>().PageName);
		Assert.Contains("BlocNotesWritingSound", AudioSource.Played);

		Play.Choose("Tell me everything.");
		// Choices are paged in at most five buttons, arrows included. The first page has four
		// choices and ">", the middle page has "<", three choices and ">", and the last page has
		// "<" and the remaining three.
		Assert.Equal(new[] { "Who is Lora?", "Where does she sing?", "Who called first?", "When did she call?", ">" }, Play.Choices());
		// Choosing this step also gives the magnifying glass and writes a non-empty save.
		Assert.NotNull(Play.Item(StringsEnum.MagnifyingGlass));
		Assert.NotEmpty(PlayerPrefs.GetString(EpisodeManager.SaveGameName));
		Play.Choose(">");
		Assert.Equal(new[] { "<", "Did she leave a number?", "Is the bar still open?", "Who owns the bar?", ">" }, Play.Choices());
		Play.Choose(">");
		Assert.Equal(new[] { "<", "Any news from the police?", "Let's start again.", "That will do." }, Play.Choices());
		// This choice returns to the opening choices of the dialogue.
		Play.Choose("Let's start again.");
		Assert.Equal(new[] { "Tell me everything.", "Where is your picture?", "Let's go to the Trembling Stars.", "I am done for today." }, Play.Choices());
		Play.Choose("Tell me everything.");
		Play.Choose("Who is Lora?");
		Assert.Equal("\nTake my magnifying glass, you will need it.", Play.Text("DialogBox/Background/DialogueContainer/DialogueText/Text"));
		// The choice on this last step closes the dialog box.
		Play.Choose("Thank you, Daphne.");
		Assert.False(Play.Find("DialogBox").activeSelf);

		Play.Click(Play.RoomButton("DaphneButton"));
		// Ending the day removes the GameManager root and brings back the menu's MenuManager.
		Play.Choose("I am done for today.");
		Assert.DoesNotContain(Host.Roots, r => r.name == "GameManager");
		Assert.Contains(Host.Roots, r => r.name == "MenuManager");
	}

	[Fact]
	public void J12_ItemsAreSelectedDroppedAndUsedOnRoomObjectsAndOtherItems()
	{
		Play.Game();
		Play.ToTheBar();
		InventoryManager.InsertItem(StringsEnum.MagnifyingGlass, StringsEnum.MagnifyingGlassDescription, ResourcesEnum.MagnifyingGlass);
		GameObject glass = Play.Item(StringsEnum.MagnifyingGlass);
		Play.Click(glass);
		Assert.Same(glass, InventoryManager.Selected);
		Assert.Equal("ObjectSelectedCursor", Cursor.Current.name);
		// A second click on the selected item drops it and restores the default cursor.
		Play.Click(glass);
		Assert.Null(InventoryManager.Selected);
		Assert.Equal("DefaultCursor", Cursor.Current.name);

		AudioSource.Played.Clear();
		Play.Click(glass);
		// Using the glass on the safe clears the selection and shows the commentary and
		// considerations text. It also plays the interaction sound, sets D0, gives the green key,
		// writes a level 1 note on the MrGilbert page and puts the key into the saved inventory.
		Play.Click(Play.RoomButton("SafeButton"));
		Assert.Null(InventoryManager.Selected);
		Assert.Equal("Scratches around the dial.", Play.Commentary);
		Assert.Equal("Someone has opened this safe many times.\nThe numbers are worn: 3, 1, 4.", Play.Text(Play.ConsiderationsText));
		Assert.Contains("ObjectsInteractionSound", AudioSource.Played);
		Assert.True(EventManager.EventStatusList[(int)Events.D0]);
		Assert.NotNull(Play.Item(StringsEnum.GreenKey));
		Assert.Contains(BlocNotesManager.BlocNotesPages, p => p.GetComponent<BlocNotesPageBehaviour>().NoteLevelList.Contains(1) && p.GetComponent<BlocNotesPageBehaviour>().PageName == StringsEnum.MrGilbert);
		// InventoryItemResources is joined into one string so that Contains can look for the key's
		// name as text.
		Assert.Contains(StringsEnum.GreenKey.ToString(), string.Join(",", Saved().InventoryItemResources));

		Play.Click(Play.Item(StringsEnum.GreenKey));
		Play.Click(Play.Item(StringsEnum.DaphnePicture));
		Assert.Equal("The key does not fit.", Play.Commentary);
		// The key is clicked again to drop it before the next item is selected.
		Play.Click(Play.Item(StringsEnum.GreenKey));

		// Selecting the picture and then clicking the glass uses one item on another. This opens
		// Daphne's dialogue and switches the music.
		Play.Click(Play.Item(StringsEnum.DaphnePicture));
		Play.Click(glass);
		Assert.True(Play.Find("DialogBox").activeSelf);
		Assert.Equal("Daphne", Play.Text("DialogBox/Background/DialogueContainer/NameContainer/Text"));
		Assert.Equal("MoraxMusic", EpisodeManager.MusicPlayer.clip.name);
	}

	[Fact]
	public void J13_ExamineShowsTheDescriptionOfTheClickedItemAndDaphnesPicture()
	{
		Play.Game();
		Play.Click(Play.RoomButton("DeskButton"));
		Play.Click("ConsiderationsBox/Background/CloseButton");
		Play.Click("Room/ExamineButton");
		Assert.Equal("ExamineCursor", Cursor.Current.name);
		// In examine mode the notebook click shows its description instead of opening the
		// notebook, and the mode then ends.
		Play.Click(Play.Item(StringsEnum.BlocNotes));
		Assert.Equal("Mr Gilbert's notebook, full of clues.", Play.Text(Play.ConsiderationsText));
		Assert.False(Play.Find("BlocNotes").activeSelf);
		Assert.Equal("DefaultCursor", Cursor.Current.name);
		// E turns examine mode on from the keyboard; each press is followed by a run so the key is
		// handled. After the picture is examined, two more presses leave the mode off.
		Host.PressKey(KeyCode.E);
		Host.Run(1);
		Assert.True(InventoryManager.ExamineActive);
		Play.Click(Play.Item(StringsEnum.DaphnePicture));
		Assert.True(Play.Find("ExaminePictureBox").activeSelf);
		Assert.Equal("Daphne", Play.Find("ExaminePictureBox/Background/ConsiderationsContainer/PictureImage").GetComponent<Image>().sprite.name);
		Host.PressKey(KeyCode.E);
		Host.Run(1);
		Host.PressKey(KeyCode.E);
		Host.Run(1);
		Assert.False(InventoryManager.ExamineActive);
	}

	[Fact]
	public void J14_ThinkingShowsAThoughtWhoseConditionsHoldAndNotOneOfTheLastShown()
	{
		Play.Game();
		// last is a ring of the two previous thoughts: round i overwrites slot i % 2. For example,
		// round 2 replaces round 0's thought in slot 0, so each thought is checked against the two
		// shown just before it, over 30 rounds.
		string[] last = { null, null };
		for (int i = 0; i < 30; i++)
		{
			Play.Click("Room/ThinkingButton");
			string thought = Play.Text(Play.ConsiderationsText);
			// Only these five thoughts are allowed in the opening state of the game.
			Assert.Contains(thought, new[] { "Who would want to hurt Lora?", "I should ask Daphne what she knows.", "This town hides more than it shows.", "A good detective never stops looking.", "I have not been to the Trembling Stars yet." });
			Assert.DoesNotContain(thought, last);
			last[i % 2] = thought;
		}
	}

	[Fact]
	public void J15_TheNotebookBlinksOnANewNoteAndShowsItsPages()
	{
		Play.Game();
		// The desk click adds the notebook; the dialogue choice that follows writes a note into
		// it.
		Play.Click(Play.RoomButton("DeskButton"));
		AudioSource.Played.Clear();
		Play.Click(Play.RoomButton("DaphneButton"));
		Play.Choose("Let's go to the Trembling Stars.");
		Assert.Contains("BlocNotesWritingSound", AudioSource.Played);
		Image icon = Play.Item(StringsEnum.BlocNotes).GetComponent<Image>();
		// Over twenty single frames the icon shows both BlocNotes and BlocNotesNew. Distinct and
		// OrderBy make the check independent of which sprite came first.
		var seen = Enumerable.Range(0, 20).Select(i => { Host.RunFrame(); return icon.sprite.name; }).Distinct();
		Assert.Equal(new[] { "BlocNotes", "BlocNotesNew" }, seen.OrderBy(s => s));

		// Opening the notebook marks the notes read, and after the run the icon stays on
		// BlocNotes.
		Play.Click(icon.gameObject);
		Assert.True(Play.Find("BlocNotes").activeSelf);
		Assert.False(BlocNotesManager.NewNotesToRead);
		Host.Run(2);
		Assert.Equal("BlocNotes", icon.sprite.name);
		Assert.Equal("Daphne", Play.Find("BlocNotes/Background/PageContainer/Portrait").GetComponent<Image>().sprite.name);
		// Each note is followed by blank lines around three stars.
		Assert.Equal("\n\nDaphne says Lora sings at the Trembling Stars.\n\n* * *\n\n", Play.Text("BlocNotes/Background/PageContainer/PageText/Text"));
		// After the page button is clicked again, the level 0 note appears after the note already
		// on the page.
		BlocNotesManager.AddNote(StringsEnum.Daphne, 0);
		Play.Click(BlocNotesManager.BlocNotesPages[0]);
		Assert.Equal("\n\nDaphne says Lora sings at the Trembling Stars.\n\n* * *\n\nDaphne is my assistant. She keeps the office in order.\n\n* * *\n\n", Play.Text("BlocNotes/Background/PageContainer/PageText/Text"));
		Play.Click(BlocNotesManager.BlocNotesPages.Last());
		// The last page, with no notes, shows the placeholder text.
		Assert.Equal("\nNothing written on this page yet.", Play.Text("BlocNotes/Background/PageContainer/PageText/Text"));
		// After the Lora page is deleted and the host runs, one page button is left.
		BlocNotesManager.DeletePage(StringsEnum.Lora);
		Host.Run(1);
		Assert.Single(Play.Find("BlocNotes/Background/PageContainer/PageButtons").GetComponentsInChildren<Button>());
	}

	[Fact]
	public void J16_TheInGameMenuSavesGoesBackOpensOptionsAndExitsToTheMainMenu()
	{
		Play.Game();
		Play.Click(Play.RoomButton("DeskButton"));
		Play.Click(Play.Item(StringsEnum.DaphnePicture));
		// With an item selected, the first menu click only drops the selection and the box stays
		// shut; the second click opens it.
		Play.Click("Room/MenuButton");
		Assert.Null(InventoryManager.Selected);
		Assert.False(Play.Find("MenuBox").activeSelf);
		Play.Click("Room/MenuButton");
		Assert.Equal("Save", Play.Text("MenuBox/SaveButton/Text"));
		Play.Click("MenuBox/SaveButton");
		Assert.Contains(StringsEnum.DaphnePicture.ToString(), string.Join(",", Saved().InventoryItemResources));
		Play.Click("MenuBox/BackToGameButton");
		Assert.False(Play.Find("MenuBox").activeSelf);
		Play.Click("Room/MenuButton");
		Play.Click("MenuBox/OptionsButton");
		Assert.True(Play.Find("OptionsBox").activeSelf);
		Assert.False(Play.Find("MenuBox").activeSelf);
		Play.Click("OptionsBox/background/MenuPanel/BackButton");
		Assert.True(Play.Find("MenuBox").activeSelf);
		// Host.Click and two single frames are used instead of Play.Click, so the return to the
		// menu and its music are checked after exactly two frames.
		Host.Click(Play.Find("MenuBox/ExitMainMenuButton"));
		Host.RunFrame();
		Host.RunFrame();
		Assert.Contains(Host.Roots, r => r.name == "MenuManager");
		Assert.Equal("PrologueMusic", EpisodeManager.MusicPlayer.clip.name);
	}

	/// <summary>
	/// Decodes the Base64 string stored under SaveGameName and deserializes it with BinaryFormatter
	/// into the game's SaveData.
	/// </summary>
	static EpisodeManager.SaveData Saved()
	{
		return (EpisodeManager.SaveData)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(new System.IO.MemoryStream(System.Convert.FromBase64String(PlayerPrefs.GetString(EpisodeManager.SaveGameName))));
	}
}
