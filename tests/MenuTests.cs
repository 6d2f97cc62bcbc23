/*
 * Main menu tests, each begun with Play.Menu, which reloads level 0 with cleared statics, no save
 * and an empty page URL. They check the labels, the site lock in front of New game and Continue,
 * restoring a save and failing on an unreadable one, the options toggles in the menu and in the
 * game, the credits link, and the hover and panel behaviours of the buttons. The lock is opened by
 * setting Application.absoluteURL to an allowed page before the click.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void J1_MainMenuShowsItsLabelsContinueOnlyWithASaveTheLoadErrorAndKeepsOneKongregateWrapper()
	{
		Play.Menu();
		Assert.Equal("New game", Play.Text("Buttons/NewGameButton/Text"));
		Assert.Equal("Credits", Play.Text("Buttons/CreditsButton/Text"));
		// With no save, Continue cannot be used.
		Assert.False(Play.Find("Buttons/ContinueButton").GetComponent<Button>().interactable);
		Assert.Equal("PrologueMusic", EpisodeManager.MusicPlayer.clip.name);
		Assert.True(EpisodeManager.MusicPlayer.isPlaying);
		Play.Click("Buttons/OptionsButton");
		Assert.Equal("Music: on", Play.Text("OptionsMenu/background/MenuPanel/ToggleMusic/Label"));
		Assert.Equal("Sounds: on", Play.Text("OptionsMenu/background/MenuPanel/ToggleSound/Label"));
		Assert.Equal("Back", Play.Text("OptionsMenu/background/MenuPanel/BackButton/Text"));

		// The save string and the load error are set before the menu level is loaded again, so the
		// new menu reads them on start. Any non-empty string makes Continue usable here.
		PlayerPrefs.SetString(EpisodeManager.SaveGameName, "a saved game");
		EpisodeManager.LoadGameError = true;
		EpisodeManager.LoadGameErrorMessage = "the error";
		Application.LoadLevel("Menu");
		Host.Run(1);
		Assert.True(Play.Find("Buttons/ContinueButton").GetComponent<Button>().interactable);
		Assert.True(Play.Find("ConsiderationsBox").activeSelf);
		Assert.Equal("the error", Play.Text(Play.ConsiderationsText));
		// The menu has now been loaded twice, yet there is still one wrapper root, and it is the
		// one EpisodeManager holds.
		GameObject wrapper = Assert.Single(Host.Roots, r => r.name == "KongregateWrapper");
		Assert.Same(wrapper, EpisodeManager.KongregateWrapperObject);
		Assert.NotNull(wrapper.GetComponent<KongregateWrapper>());
	}

	[Fact]
	public void J2_NewGameIsRefusedOffTheAllowedSitesAndStartsLevelOneFromAnAllowedPage()
	{
		Play.Menu();
		// With the empty URL New game is refused. FglAntiHackMessage chooses the other refusal
		// text, and no GameManager is made.
		Play.Click("Buttons/NewGameButton");
		Assert.Equal("This game can only be played on its official site.", Play.Text(Play.ConsiderationsText));
		EpisodeManager.FglAntiHackMessage = true;
		Play.Click("Buttons/NewGameButton");
		Assert.Equal("This game can only be played on the sites of its publisher.", Play.Text(Play.ConsiderationsText));
		Assert.DoesNotContain(Host.Roots, r => r.name == "GameManager");

		// LoadGame is set to show that a new game clears it.
		EpisodeManager.LoadGame = true;
		Application.absoluteURL = "http://www.kongregate.com/games/jalnotix/ampudia";
		Host.Click(Play.Find("Buttons/NewGameButton"));
		Host.Run(0.3f);
		// Partway through the change of level the music volume is already below 1.
		Assert.True(EpisodeManager.MusicPlayer.volume < 1);
		Host.Run(1);
		Assert.False(EpisodeManager.LoadGame);
		Assert.Contains(Host.Roots, r => r.name == "GameManager");
		Assert.Equal("RoomA", EpisodeManager.ActiveRoomName);
	}

	[Fact]
	public void J3_ContinueRestoresTheSavedGameBehindTheSiteLockAndAnUnreadableSaveGoesBackToTheMenu()
	{
		// A save is built: the notebook and picture are taken, Lora's page is written on the way
		// to RoomB, H3 is set by hand, and the game is saved from the menu.
		Play.Game();
		Play.Click(Play.RoomButton("DeskButton"));
		Play.Click(Play.RoomButton("DaphneButton"));
		Play.Choose("Let's go to the Trembling Stars.");
		Play.Choose("Goodbye.");
		EventManager.EventStatusList[(int)Events.H3] = true;
		Play.Click("Room/MenuButton");
		Play.Click("MenuBox/SaveButton");

		// keepSave keeps the PlayerPrefs file while the statics are cleared, so Continue has only
		// the save to restore from.
		Play.Menu(keepSave: true);
		Play.Click("Buttons/ContinueButton");
		Assert.Equal("This game can only be played on its official site.", Play.Text(Play.ConsiderationsText));
		Application.absoluteURL = "http://www.kongregate.com/games/jalnotix/ampudia";
		Play.Click("Buttons/ContinueButton");
		// The restore covers the room and its background, the inventory in order with its two
		// buttons, the events, the pages and their note levels.
		Assert.Equal("RoomB", EpisodeManager.ActiveRoomName);
		Assert.Equal("RoomBBackground", Play.Find("Room/SceneBackground").GetComponent<Image>().sprite.name);
		Assert.Equal(new[] { StringsEnum.BlocNotes, StringsEnum.DaphnePicture }, InventoryManager.InventoryItems.Select(i => i.GetComponent<InventoryItemBehaviour>().ItemName));
		Assert.Equal(2, Play.Find("Room/Inventory/InventoryPanel").GetComponentsInChildren<Button>().Length);
		Assert.True(EventManager.EventStatusList[(int)Events.H3]);
		Assert.Equal(new[] { StringsEnum.Daphne, StringsEnum.Lora }, BlocNotesManager.BlocNotesPages.Select(p => p.GetComponent<BlocNotesPageBehaviour>().PageName));
		Assert.Equal(new[] { 1 }, BlocNotesManager.BlocNotesPages[0].GetComponent<BlocNotesPageBehaviour>().NoteLevelList);

		// An unreadable save: continuing sends the game back to the menu with an error text that
		// names Step 1.
		PlayerPrefs.SetString(EpisodeManager.SaveGameName, "not a saved game");
		Play.Click("Room/MenuButton");
		Play.Click("MenuBox/ExitMainMenuButton");
		Play.Click("Buttons/ContinueButton");
		Host.Run(1);
		Assert.DoesNotContain(Host.Roots, r => r.name == "GameManager");
		Assert.StartsWith("\nError in loading the game: ", Play.Text(Play.ConsiderationsText));
		Assert.Contains(" Step 1.", Play.Text(Play.ConsiderationsText));
	}

	[Fact]
	public void J4_OptionsToggleMusicAndSoundsInTheMenuAndInTheGame()
	{
		Play.Menu();
		Play.Click("Buttons/OptionsButton");
		// The music toggle stops and restarts the menu music and updates its label.
		Play.Click("OptionsMenu/background/MenuPanel/ToggleMusic");
		Assert.Equal("Music: off", Play.Text("OptionsMenu/background/MenuPanel/ToggleMusic/Label"));
		Assert.False(EpisodeManager.MusicPlayer.isPlaying);
		Play.Click("OptionsMenu/background/MenuPanel/ToggleMusic");
		Assert.Equal("Music: on", Play.Text("OptionsMenu/background/MenuPanel/ToggleMusic/Label"));
		Assert.True(EpisodeManager.MusicPlayer.isPlaying);

		Application.LoadLevel(1);
		Host.Run(1);
		Play.Click("Room/MenuButton");
		Play.Click("MenuBox/OptionsButton");
		AudioSource.Played.Clear();
		// In the game the options box opens from MenuBox. With sounds off, the desk click records
		// nothing.
		Play.Click("OptionsBox/background/MenuPanel/ToggleSound");
		Assert.Equal("Sounds: off", Play.Text("OptionsBox/background/MenuPanel/ToggleSound/Label"));
		Play.Click("OptionsBox/background/MenuPanel/BackButton");
		Play.Click("MenuBox/BackToGameButton");
		Play.Click(Play.RoomButton("DeskButton"));
		Assert.Empty(AudioSource.Played);
		Play.Click("Room/MenuButton");
		Play.Click("MenuBox/OptionsButton");
		Play.Click("OptionsBox/background/MenuPanel/ToggleSound");
		Assert.Equal("Sounds: on", Play.Text("OptionsBox/background/MenuPanel/ToggleSound/Label"));
		Play.Click("OptionsBox/background/MenuPanel/BackButton");
		// After sound is turned back on, exactly one MouseClickSound is recorded by the time Back
		// has been clicked.
		Assert.Equal(new[] { "MouseClickSound" }, AudioSource.Played);
	}

	[Fact]
	public void J5_CreditsShowTheVersionAtTheTopAndTheLinkOpensANewPage()
	{
		Play.Menu();
		Play.Click("Buttons/CreditsButton");
		Assert.Contains("version 1.0.0.", Play.Text("CreditsMenu/Text"));
		// The credits scrollbar starts at 1, the top.
		Assert.Equal(1, Play.Find("CreditsMenu/Scrollbar").GetComponent<Scrollbar>().value);
		Play.Enter(Play.Find("CreditsMenu/LinkButton"));
		Assert.Equal("ObjectSelectedCursor", Cursor.Current.name);
		Play.Click("CreditsMenu/LinkButton");
		Assert.Equal("window.open('http://www.jalnotix.com','_blank')", Application.PageCalls.Last());
		Play.Exit(Play.Find("CreditsMenu/LinkButton"));
		Assert.Equal("DefaultCursor", Cursor.Current.name);
		// A single quote in the URL is escaped with a backslash so that it stays inside the quoted
		// window.open argument.
		Play.Find("Buttons/NewGameButton").GetComponent<StartMenuButtonBehaviour>().OpenUrlNewPage("http://a.b/it's");
		Assert.Equal("window.open('http://a.b/it\\'s','_blank')", Application.PageCalls.Last());
	}

	[Fact]
	public void J6_ButtonsSoundScaleOnHoverAndShowHideAndResetTheirPanels()
	{
		Play.Menu();
		GameObject newGame = Play.Find("Buttons/NewGameButton");
		Play.Enter(newGame);
		// Hovering scales the button to 1.1 and back to 1. Calling OnEnterScaleUp directly reaches
		// 1.2 only over time, which is why the host runs after each call.
		Assert.Equal(1.1f, newGame.transform.localScale.x, 3);
		Play.Exit(newGame);
		Assert.Equal(1f, newGame.transform.localScale.x, 3);
		var behaviour = newGame.GetComponent<StartMenuButtonBehaviour>();
		behaviour.OnEnterScaleUp(newGame);
		Host.Run(1);
		Assert.Equal(1.2f, newGame.transform.localScale.x, 3);
		behaviour.OnExitScaleDown(newGame);
		Host.Run(1);
		Assert.Equal(1f, newGame.transform.localScale.x, 3);

		Play.Click("Buttons/OptionsButton");
		Assert.Equal("MouseClickSound", AudioSource.Played.Last());
		Assert.True(Play.Find("OptionsMenu").activeSelf);
		Play.Click("OptionsMenu/background/MenuPanel/BackButton");
		Assert.False(Play.Find("OptionsMenu").activeSelf);
		Play.Click("Buttons/NewGameButton");
		// The scrollbar is moved before the box closes; opening the box again shows it reset to 1.
		Play.Find("ConsiderationsBox/Background/ConsiderationsContainer/ConsiderationsText/Scrollbar").GetComponent<Scrollbar>().value = 0.2f;
		Play.Click("ConsiderationsBox/Background/CloseButton");
		Assert.False(Play.Find("ConsiderationsBox").activeSelf);
		Play.Find("ConsiderationsBox").SetActive(true);
		Assert.Equal(1, Play.Find("ConsiderationsBox/Background/ConsiderationsContainer/ConsiderationsText/Scrollbar").GetComponent<Scrollbar>().value);

		var actions = Play.Find("OptionsMenu").GetComponent<ButtonActionBehaviour>();
		// ButtonActionBehaviour escapes quotes the same way, and its LoadScene loads the level
		// that makes GameManager.
		actions.OpenUrl("http://a.b/it's");
		Assert.Equal("window.open('http://a.b/it\\'s','_blank')", Application.PageCalls.Last());
		actions.LoadScene("Game");
		Host.Run(1);
		Assert.Contains(Host.Roots, r => r.name == "GameManager");
	}
}
