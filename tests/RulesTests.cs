/*
 * Tests that drive the game through the Play helpers and check how room and event rules reach the
 * screen: background and button conditions, room and global click counters, paged dialogue
 * choices, item use and examine mode, and the site lock. Each test starts from Play.Game or
 * Play.Menu and then changes the shared state directly through EventManager.EventStatusList,
 * InventoryManager or EpisodeManager. After such a write, the room is redrawn and Host.Run is
 * called before the screen is read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RulesTests
{
	/// <summary>
	/// Writes the flag straight into the shared array, so a room only shows the change once it is
	/// redrawn, for example through Background.
	/// </summary>
	static void Set(Events id, bool value) { EventManager.EventStatusList[(int)id] = value; }

	/// <summary>
	/// Asks the active room to redraw its buttons and lets Host.Run(1) process that, then returns
	/// the background sprite's name, so each call reflects the flags set just before it.
	/// </summary>
	static string Background()
	{
		EpisodeManager.ActiveRoom.SendMessage("DrawActionButtons");
		Host.Run(1);
		return Play.Find("Room/SceneBackground").GetComponent<Image>().sprite.name;
	}

	[Fact]
	public void RoomConditionsJoinEventsWithCommaAsAndAndPlusAsOr()
	{
		Play.Game();
		Play.ToTheBar();
		Assert.Equal("RoomBBackground", Background());
		// Setting C0 alone switches to the open background; D0 and D1 alone leave the default one,
		// and only with D2 added does the dark one appear, so D0, D1 and D2 are all needed and the
		// dark background wins over the open one.
		Set(Events.C0, true);
		Assert.Equal("RoomBBackgroundOpen", Background());
		Set(Events.D0, true);
		Assert.Equal("RoomBBackground", Background());
		Set(Events.D1, true);
		Assert.Equal("RoomBBackground", Background());
		Set(Events.D2, true);
		Assert.Equal("RoomBBackgroundDark", Background());
		Assert.NotNull(Play.RoomButton("LoraButton"));
		// The button survives clearing C0 and disappears only after B0 is cleared too, so either
		// flag keeps it.
		Set(Events.C0, false);
		Background();
		Assert.NotNull(Play.RoomButton("LoraButton"));
		Set(Events.B0, false);
		Background();
		Assert.Null(Play.RoomButton("LoraButton"));
	}

	[Fact]
	public void TheRoomCounterMovesButtonsAndAtItsMaximumRunsItsActionsAndReloadsTheRooms()
	{
		// Uses a culture whose decimal separator is a comma, so the button positions must still
		// come out as 0.2 and 0.3.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		Play.Game();
		Play.ToTheBar();
		Play.AssertAt(Play.RoomButton("PeanutsButton"), 0.2f, -0.25f);
		Play.Click(Play.RoomButton("DeskButton"));
		// A desk click moves the peanuts button from x 0.2 to 0.3.
		Play.AssertAt(Play.RoomButton("PeanutsButton"), 0.3f, -0.25f);
		Play.Click(Play.RoomButton("SafeButton"));
		Assert.Equal("I turn the dial.", Play.Text(Play.ConsiderationsText));
		Assert.False(EventManager.EventStatusList[(int)Events.C0]);
		// The second safe click is expected to reach the counter's maximum: it runs the actions,
		// sets C0 and opens Lora's dialogue, and the rooms are reloaded, so the safe button is
		// gone and the peanuts return to 0.2.
		Play.Click(Play.RoomButton("SafeButton"));
		Assert.Equal("The safe clicks open!", Play.Text(Play.ConsiderationsText));
		Assert.Equal("Lora", Play.Text("DialogBox/Background/DialogueContainer/NameContainer/Text"));
		Assert.True(EventManager.EventStatusList[(int)Events.C0]);
		Assert.Null(Play.RoomButton("SafeButton"));
		Play.AssertAt(Play.RoomButton("PeanutsButton"), 0.2f, -0.25f);
	}

	[Fact]
	public void TheGlobalCounterRunsTheGlobalEventInsteadOfTheClickOnlyWhileItsConditionsHeldOnEntering()
	{
		Play.Game();
		Play.ToTheBar();
		GameObject zoom = Play.Find("ExaminePictureBox");
		Play.Click(Play.RoomButton("LopsidedPaintingButton"));
		Assert.True(zoom.activeSelf);
		zoom.SetActive(false);
		// The second click runs the global event instead of the zoom: no picture, new text, C1 set
		// and the dialog open; the third click zooms again.
		Play.Click(Play.RoomButton("LopsidedPaintingButton"));
		Assert.False(zoom.activeSelf);
		Assert.Equal("Something moves behind the painting.", Play.Text(Play.ConsiderationsText));
		Assert.True(EventManager.EventStatusList[(int)Events.C1]);
		Assert.True(Play.Find("DialogBox").activeSelf);
		Play.Find("DialogBox").SetActive(false);
		Play.Click(Play.RoomButton("LopsidedPaintingButton"));
		Assert.True(zoom.activeSelf);

		// The room is entered again before C1 is cleared, and on the three following clicks the
		// global event never runs again: each click zooms and C1 stays false.
		EpisodeManager.ChangeRoom("RoomB");
		Set(Events.C1, false);
		Host.Run(1);
		for (int i = 0; i < 3; i++)
		{
			zoom.SetActive(false);
			Play.Click(Play.RoomButton("LopsidedPaintingButton"));
			Assert.True(zoom.activeSelf);
		}
		Assert.False(EventManager.EventStatusList[(int)Events.C1]);
	}

	[Theory]
	[InlineData(5, "1,2,3,4,5", "")]
	[InlineData(6, "1,2,3,4,>", "<,5,6")]
	[InlineData(8, "1,2,3,4,>", "<,5,6,7,8")]
	public void DialogueChoicesArePagedWithArrowsBeyondFive(int count, string first, string second)
	{
		Play.Game();
		// Builds count choices, each of which closes the dialogue, numbered from 1.
		string choices = string.Concat(Enumerable.Range(1, count).Select(i => string.Format("<choice><text>{0}</text><action>CLOSE</action></choice>", i)));
		EpisodeManager.DialogBox.GetComponent<DialogueManager>().inputXmlFile = new TextAsset { text = "<dialogue><step id=\"1\"><text>t</text><options>" + choices + "</options></step></dialogue>" };
		// Activating the box starts the injected dialogue, and Host.Run lets it lay out the
		// choices.
		EpisodeManager.DialogBox.SetActive(true);
		Host.Run(1);
		Assert.Equal(first, string.Join(",", Play.Choices()));
		if (second.Length > 0)
		{
			// For 8 choices the first page shows 1 to 4 and ">", and the next shows "<" and 5 to
			// 8; exactly 5 choices fit on one page with no arrows.
			Play.Choose(">");
			Assert.Equal(second, string.Join(",", Play.Choices()));
		}
	}

	[Fact]
	public void AnItemUsedWhereNoInteractionHoldsShowsTheItemsDefaultText()
	{
		Play.Game();
		Play.ToTheBar();
		InventoryManager.InsertItem(StringsEnum.MagnifyingGlass, StringsEnum.MagnifyingGlassDescription, ResourcesEnum.MagnifyingGlass);
		// With B0 cleared, no interaction for the lens on the safe holds, so the item's default
		// text is shown.
		Set(Events.B0, false);
		Play.Click(Play.Item(StringsEnum.MagnifyingGlass));
		Play.Click(Play.RoomButton("SafeButton"));
		Assert.Equal("Nothing interesting under the lens.", Play.Commentary);
		Set(Events.B0, true);
		Set(Events.C0, true);
		Play.Click(Play.Item(StringsEnum.MagnifyingGlass));
		// With these flags the lens on the notebook still matches nothing: the notebook view stays
		// closed and no green key is added.
		Play.Click(Play.Item(StringsEnum.BlocNotes));
		Assert.Equal("Nothing interesting under the lens.", Play.Commentary);
		Assert.False(Play.Find("BlocNotes").activeSelf);
		Assert.Null(Play.Item(StringsEnum.GreenKey));
	}

	[Fact]
	public void ExaminingWithAnItemSelectedDropsItAndShowsTheClickedItemsDescription()
	{
		Play.Game();
		// The desk click is what puts the picture in the inventory for the following clicks.
		Play.Click(Play.RoomButton("DeskButton"));
		Play.Click(Play.Item(StringsEnum.DaphnePicture));
		Play.Click("Room/ExamineButton");
		Assert.Null(InventoryManager.Selected);
		Assert.False(InventoryManager.ExamineActive);
		Play.Click(Play.Item(StringsEnum.DaphnePicture));
		// Examine mode is switched on directly while the picture is still selected, so clicking
		// the notebook must drop the selection and show the notebook's description.
		InventoryManager.ExamineActive = true;
		Play.Click(Play.Item(StringsEnum.BlocNotes));
		Assert.Null(InventoryManager.Selected);
		Assert.Equal("Mr Gilbert's notebook, full of clues.", Play.Text(Play.ConsiderationsText));
	}

	[Fact]
	public void TheSiteLockAllowsOnlyTheListedSitesWhileActive()
	{
		Play.Menu();
		var button = Play.Find("Buttons/NewGameButton").GetComponent<StartMenuButtonBehaviour>();
		// With a site list set and the lock active, the current URL is expected to be rejected
		// until it is a listed site; an empty list or an inactive lock lets any URL pass.
		EpisodeManager.AntiHackUrls = new[] { "fgl.com", "kongregate.com" };
		Assert.True(button.IsHacked());
		Application.absoluteURL = "http://www.kongregate.com/games/ampudia";
		Assert.False(button.IsHacked());
		Application.absoluteURL = "http://www.example.com/kongregate";
		Assert.True(button.IsHacked());
		EpisodeManager.AntiHackUrls = new string[0];
		Assert.False(button.IsHacked());
		EpisodeManager.AntiHackUrls = new[] { "fgl.com" };
		EpisodeManager.AntiHackActive = false;
		Assert.False(button.IsHacked());
	}
}
