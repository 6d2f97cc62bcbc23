/*
 * Tests of the portal statistics, the click test of a shaped button, item combining and the iTween
 * sample level, each starting from Play.Game or Play.Menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PortalAndSamplesTests
{
	[Fact]
	public void J17_StatisticsReachedAreSubmittedOnlyOnceThePortalHasLoadedTheApi()
	{
		Play.Game();
		Play.Click(Play.RoomButton("DaphneButton"));
		// Before the wrapper has received OnKongregateAPILoaded, talking to Daphne submits no
		// statistic.
		Assert.DoesNotContain(Application.PageCalls, c => c.StartsWith("kongregate.stats.submit"));
		Play.Choose("I am done for today.");

		// The message carries an id, a name and a token separated by "|", and the wrapper reads
		// them into the three fields asserted below.
		EpisodeManager.KongregateWrapperObject.SendMessage("OnKongregateAPILoaded", "7|gilbert|token");
		var wrapper = EpisodeManager.KongregateWrapperObject.GetComponent<KongregateWrapper>();
		Assert.True(wrapper.IsKongregate);
		Assert.Equal(7, wrapper.UserId);
		Assert.Equal("gilbert", wrapper.Username);
		Assert.Equal("token", wrapper.GameAuthToken);
		Application.LoadLevel(1);
		Host.Run(1);
		Play.Click(Play.RoomButton("DaphneButton"));
		Play.Choose("Let's go to the Trembling Stars.");
		Play.Choose("Goodbye.");
		Play.Click(Play.RoomButton("LopsidedPaintingButton"));
		InventoryManager.InsertItem(StringsEnum.MagnifyingGlass, StringsEnum.MagnifyingGlassDescription, ResourcesEnum.MagnifyingGlass);
		Play.Click(Play.Item(StringsEnum.MagnifyingGlass));
		Play.Click(Play.RoomButton("SafeButton"));
		// Only the four statistics reached after the API loaded appear, in the order they were
		// reached.
		Assert.Equal(new[] { "kongregate.stats.submit(TalkedToDaphne, 1)", "kongregate.stats.submit(TalkedToLora, 1)", "kongregate.stats.submit(PaintingLooked, 1)", "kongregate.stats.submit(SafeExamined, 1)" },
			Application.PageCalls.Where(c => c.StartsWith("kongregate.stats.submit")));
	}

	[Fact]
	public void J18_AShapedButtonTakesAClickOnlyWhereItsSpriteIsNotTransparent()
	{
		Play.Game();
		GameObject desk = Play.RoomButton("DeskButton");
		desk.GetComponent<Image>().sprite = Resources.Load<Sprite>("MaskTest");
		// Click offsets of -20 and 20 from the centre land on different parts of the MaskTest
		// sprite. Only the click at 20 reaches the desk and gives its items.
		Play.Click(desk, -20, 0);
		Assert.Empty(InventoryManager.InventoryItems);
		Play.Click(desk, 20, 0);
		Assert.NotEmpty(InventoryManager.InventoryItems);
	}

	[Fact]
	public void J19_CombiningItemsRemovesTheChosenOnesAddsTheNewOneWithSoundAndText()
	{
		Play.Game();
		Play.Click(Play.RoomButton("DeskButton"));
		AudioSource.Played.Clear();
		// The true flag on Daphne's picture removes it and the false flag keeps the notebook, and
		// the acid vial is added after it. One interaction sound is played and the vial's
		// description opens the considerations box.
		CommonOperations.CombineItems(Play.Find(Play.ConsiderationsText).GetComponent<Text>(), StringsEnum.AcidVialDescription, Play.Item(StringsEnum.DaphnePicture), true,
			Play.Item(StringsEnum.BlocNotes), false, StringsEnum.AcidVial, StringsEnum.AcidVialDescription, ResourcesEnum.AcidVial, Play.Find("Room/Commentary/Text").GetComponent<Text>());
		Host.Run(1);
		Assert.Equal(new[] { StringsEnum.BlocNotes, StringsEnum.AcidVial }, InventoryManager.InventoryItems.Select(i => i.GetComponent<InventoryItemBehaviour>().ItemName));
		Assert.Equal(2, Play.Find("Room/Inventory/InventoryPanel").GetComponentsInChildren<Button>().Length);
		Assert.Equal(new[] { "ObjectsInteractionSound" }, AudioSource.Played);
		Assert.Equal("A vial full of acid.", Play.Text(Play.ConsiderationsText));
		Assert.True(Play.Find("ConsiderationsBox").activeSelf);
	}

	[Fact]
	public void J20_TheITweenSamplesMoveAndTurnBackAndForthAndShowTheirInfo()
	{
		Play.Menu();
		Application.LoadLevel("Samples");
		// After 1.1 the sample has moved to x 2, then turns to 90 degrees, moves back to 0 and
		// turns back to 0. Three GUI labels are shown, and clicking the link records an open call.
		Host.Run(1.1f);
		GameObject sample = Play.Find("Sample");
		Assert.Equal(2, sample.transform.localPosition.x, 1);
		Host.Run(0.3f);
		Assert.Equal(90, sample.transform.localEulerAngles.x, 0);
		Host.Run(0.7f);
		Assert.Equal(0, sample.transform.localPosition.x, 1);
		Host.Run(0.3f);
		Assert.Equal(0, sample.transform.localEulerAngles.x, 0);
		Assert.Equal(3, GUILayout.Shown.Count);
		Assert.StartsWith("iTween can spin", GUILayout.Shown[0]);
		Host.ClickGui("http://itween.pixelplacement.com");
		Host.RunFrame();
		Assert.Equal("open http://itween.pixelplacement.com", Application.PageCalls.Last());
	}
}
