/*
 * Builds the object trees of three levels in code and registers each builder with Host, which runs
 * it when that level is loaded. The menu and game builders first call BuildAssets, which creates
 * one hidden root of template objects on the first call and returns early on later calls. Each
 * builder makes objects with Make, adds components and sets their fields. Buttons, toggles and
 * hover events are connected by method name through Wire, Trigger and the other helpers, and those
 * names are resolved by reflection when the event fires. Host holds activation while a builder
 * runs, so Awake and OnEnable come only after every field set here is in place.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the part of Unity's scenes: builds level 0 "Menu", level 1 "Game" and level 2 "Samples" (iTween's samples)
/// out of the game's classes, with the objects, fields and wiring that the scripts use, and registers them with the engine.
/// </summary>
public static class Levels
{
	/// <summary>
	/// The template objects made by BuildAssets. They stay null until its first call and are then
	/// reused by later menu and game builds.
	/// </summary>
	static GameObject assets, button, backgroundButton, inventoryItem, optionButton, fade, kongregateWrapper;

	/// <summary>
	/// Each builder is stored under both its index and its name, so LoadLevel(0) and
	/// LoadLevel("Menu") reach the same method. This must run before the first load, or Host logs
	/// that the level is not registered and builds nothing.
	/// </summary>
	public static void Register()
	{
		Host.RegisterLevel(0, "Menu", BuildMenu);
		Host.RegisterLevel(1, "Game", BuildGame);
		Host.RegisterLevel(2, "Samples", BuildSamples);
	}

	// the shared assets, made once and kept across levels like Unity's prefabs
	static void BuildAssets()
	{
		// Once assets holds the root, later menu or game loads reuse the same template objects
		// instead of building new ones.
		if (assets != null)
			return;
		assets = Make("Assets", null);
		// An inactive root makes every template inactive in the hierarchy, so Host collects none
		// of their components for Start or Update, and the console listing skips them.
		assets.SetActive(false);
		// Keeps the template root across level loads, so the static fields are not left pointing
		// at objects unloaded with the previous level.
		Object.DontDestroyOnLoad(assets);

		// Template for generic buttons: 160 by 30, with a child Text as its label on top of the
		// Button, Image and commentary that Prefab adds.
		button = Prefab("Button", 160, 30);
		Make("Text", button.transform).AddComponent<Text>();

		backgroundButton = Prefab("BackgroundButton", 80, 80);
		backgroundButton.AddComponent<RaycastMask>();
		backgroundButton.AddComponent<RoomButtonBehaviour>();

		inventoryItem = Prefab("InventoryItem", 50, 50);
		inventoryItem.AddComponent<InventoryItemBehaviour>();

		// Made with Make rather than Prefab, so this template has a Button and a child Text but no
		// Image or commentary, and keeps the default size of 0 by 0.
		optionButton = Make("OptionButton", assets.transform);
		optionButton.AddComponent<Button>();
		Make("Text", optionButton.transform).AddComponent<Text>();

		// Overlay template: a child Image plus DestroyGameObjectBehaviour and FadeAnimation, so
		// the object calls DestroyInstance about a second after it starts updating.
		fade = Make("Fade", assets.transform);
		Make("Image", fade.transform).AddComponent<Image>();
		fade.AddComponent<DestroyGameObjectBehaviour>();
		fade.AddComponent<FadeAnimation>();

		kongregateWrapper = Make("KongregateWrapper", assets.transform);
		kongregateWrapper.AddComponent<KongregateWrapper>();
	}

	/// <summary>
	/// Shared shape of the three clickable templates: a sized object under the template root with a
	/// Button, an Image and a CommentaryBehaviour. That behaviour has a null text target and
	/// StringsEnum.None as its text. Commentary gives it a PointerExit entry but no PointerEnter
	/// entry.
	/// </summary>
	static GameObject Prefab(string name, float width, float height)
	{
		GameObject prefab = Make(name, assets.transform, width, height);
		prefab.AddComponent<Button>();
		prefab.AddComponent<Image>();
		Commentary(prefab, null, StringsEnum.None);
		return prefab;
	}

	/// <summary>
	/// Builds level 0: the menu manager with its sound, the four main buttons, and the options and
	/// credits popups they open. It then hands those objects to StartingMenuManager through its
	/// fields.
	/// </summary>
	static void BuildMenu()
	{
		BuildAssets();
		GameObject manager = Make("MenuManager", null);
		StartingMenuManager menu = manager.AddComponent<StartingMenuManager>();
		manager.AddComponent<CommonOperations>();
		manager.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>(ResourcesEnum.PrologueMusic.ToString());
		GameObject buttons = Make("Buttons", null);

		GameObject optionsMenu = OptionsPanel("OptionsMenu");
		// The back button goes under background/MenuPanel, the path OptionsPanel creates; if
		// either name there changes, Find gives null and Make turns the button into a root object.
		// Its click calls HideObject on a ButtonActionBehaviour of the panel, with the panel
		// itself as the argument.
		Wire(MenuButton(optionsMenu.transform.Find("background/MenuPanel"), "BackButton", StringsEnum.backButton), optionsMenu.AddComponent<ButtonActionBehaviour>(), "HideObject", optionsMenu);

		GameObject creditsMenu = Make("CreditsMenu", null);
		CreditsMenuBehaviour credits = creditsMenu.AddComponent<CreditsMenuBehaviour>();
		credits.textContainer = Make("Text", creditsMenu.transform).AddComponent<Text>();
		credits.scrollbar = Make("Scrollbar", creditsMenu.transform).AddComponent<Scrollbar>();
		GameObject link = MenuButton(creditsMenu.transform, "LinkButton", StringsEnum.None);
		StartMenuButtonBehaviour linkBehaviour = link.GetComponent<StartMenuButtonBehaviour>();
		// The literal label is written through the behaviour's Text reference before that
		// reference is cleared; swapping these two lines would dereference null.
		linkBehaviour.buttonTextContainer.text = "www.jalnotix.com";
		linkBehaviour.buttonTextContainer = null;
		// One string argument is stored, so InvokePersistent picks the OpenUrlNewPage method with
		// exactly one parameter and passes the address to it.
		Wire(link, linkBehaviour, "OpenUrlNewPage", "http://www.jalnotix.com");
		// Hover swaps the cursor by resource name: entering passes the selected-cursor name and
		// leaving passes the default one.
		Trigger(link, EventTriggerType.PointerEnter, linkBehaviour, "ChangeCursor", ResourcesEnum.ObjectSelectedCursor.ToString());
		Trigger(link, EventTriggerType.PointerExit, linkBehaviour, "ChangeCursor", ResourcesEnum.DefaultCursor.ToString());
		CloseButton(creditsMenu.transform, "BackButton", creditsMenu);

		// These fields are set after AddComponent, which works because Host defers Awake and
		// OnEnable until the builder returns.
		menu.fadePrefab = fade;
		menu.optionsMenu = optionsMenu;
		menu.creditsMenu = creditsMenu;
		menu.mouseClickClip = Resources.Load<AudioClip>("MouseClickSound");
		menu.considerationsBox = ConsiderationsBox("ConsiderationsBox");
		menu.kongregateWrapperPrefab = kongregateWrapper;
		menu.antiHackActive = true;
		menu.antiHackUrls = new string[] { "kongregate.com" };
		menu.isKongregate = true;

		// The one-argument Wire targets the StartMenuButtonBehaviour that MenuButton adds, so it
		// only fits buttons made by MenuButton. A click runs the sound listener first and this
		// method second, in the order they were added.
		Wire(MenuButton(buttons.transform, "NewGameButton", StringsEnum.newGameButton), "NewGameClick");
		GameObject continueButton = MenuButton(buttons.transform, "ContinueButton", StringsEnum.continueButton);
		Wire(continueButton, "ContinueGameClick");
		menu.continueButton = continueButton.GetComponent<Button>();
		GameObject options = MenuButton(buttons.transform, "OptionsButton", StringsEnum.optionsButton);
		// Options and Credits share OptionsCreditsClick and differ only in the popupMenu each is
		// given.
		options.GetComponent<StartMenuButtonBehaviour>().popupMenu = optionsMenu;
		Wire(options, "OptionsCreditsClick");
		GameObject creditsButton = MenuButton(buttons.transform, "CreditsButton", StringsEnum.creditsButton);
		creditsButton.GetComponent<StartMenuButtonBehaviour>().popupMenu = creditsMenu;
		Wire(creditsButton, "OptionsCreditsClick");
	}

	/// <summary>
	/// Builds level 1: the managers, the inactive room with its scene buttons and shared commentary
	/// line, and the hidden dialogue, considerations, picture, menu, options and notes boxes. It
	/// then hands all of them, plus the templates, to EpisodeManager.
	/// </summary>
	static void BuildGame()
	{
		BuildAssets();
		// Only this level creates an EventSystem; EpisodeManager receives it through its
		// eventSystem field.
		GameObject eventSystem = Make("EventSystem", null);
		eventSystem.AddComponent<EventSystem>();

		GameObject manager = Make("GameManager", null);
		EpisodeManager episode = manager.AddComponent<EpisodeManager>();
		manager.AddComponent<CommonOperations>();
		manager.AddComponent<AudioSource>();
		manager.AddComponent<ObjectInteractionManager>().inputXmlFile = Resources.Load<TextAsset>("ObjectsInteractions");
		manager.AddComponent<DebugBehaviour>();
		HotkeyBehaviour hotkeys = manager.AddComponent<HotkeyBehaviour>();

		GameObject room = Make("Room", null);
		// The room starts inactive, so nothing under it is awake or listed until it is activated.
		room.SetActive(false);
		room.AddComponent<RoomsManager>().inputRoomsManagerXml = Resources.Load<TextAsset>("Rooms");
		// This one Text under Room/Commentary is the commentary line for the background and all
		// three scene buttons.
		Text commentaryText = Make("Text", Make("Commentary", room.transform).transform).AddComponent<Text>();
		GameObject background = Make("SceneBackground", room.transform, Screen.width, Screen.height);
		background.AddComponent<Image>();
		// Commentary adds the PointerExit entry that clears the line, and the next line adds the
		// PointerEnter entry that shows the background's text, here StringsEnum.None.
		CommentaryBehaviour backgroundCommentary = Commentary(background, commentaryText, StringsEnum.None);
		Trigger(background, EventTriggerType.PointerEnter, backgroundCommentary, "ShowCommentary");
		Make("InventoryPanel", Make("Inventory", room.transform).transform);
		SceneButton(room, "MenuButton", "MenuButtonClick", StringsEnum.menuCommentary, commentaryText);
		SceneButton(room, "ThinkingButton", "ThinkingButtonClick", StringsEnum.considerationsCommentary, commentaryText);
		// SceneButton returns the object, so HotkeyBehaviour can also reach the examine button.
		hotkeys.examineButton = SceneButton(room, "ExamineButton", "ExamineItemButtonClick", StringsEnum.examineItemsCommentary, commentaryText);

		GameObject dialogBox = Make("DialogBox", null);
		dialogBox.SetActive(false);
		DialogueManager dialogue = dialogBox.AddComponent<DialogueManager>();
		Transform container = Make("DialogueContainer", Make("Background", dialogBox.transform).transform).transform;
		dialogue.portraitImage = Make("Image", Make("PortraitContainer", container).transform).AddComponent<Image>();
		dialogue.nameText = Make("Text", Make("NameContainer", container).transform).AddComponent<Text>();
		dialogue.dialogueText = Make("Text", Make("DialogueText", container).transform).AddComponent<Text>();
		dialogue.optionPanel = Make("OptionPanel", Make("DialogueOptions", container).transform);
		dialogue.optionsButtonPrefab = optionButton;

		GameObject examinePictureBox = ConsiderationsBox("ExaminePictureBox");
		// The picture goes into the container that ConsiderationsBox made, so this path must match
		// the names used there.
		Make("PictureImage", examinePictureBox.transform.Find("Background/ConsiderationsContainer")).AddComponent<Image>();

		GameObject menuBox = Make("MenuBox", null);
		menuBox.SetActive(false);
		GameObject optionsBox = OptionsPanel("OptionsBox");
		Wire(MenuButton(menuBox.transform, "SaveButton", StringsEnum.saveButton), "SaveGameClick");
		Wire(MenuButton(menuBox.transform, "BackToGameButton", StringsEnum.backToGameButton), menuBox.AddComponent<ButtonActionBehaviour>(), "HideObject", menuBox);
		GameObject optionsButton = MenuButton(menuBox.transform, "OptionsButton", StringsEnum.optionsButton);
		ButtonActionBehaviour showOptions = optionsButton.AddComponent<ButtonActionBehaviour>();
		// The menu and options boxes swap with each other: this button shows optionsBox and names
		// menuBox as the root to hide, and the options back button below does the reverse.
		showOptions.rootParent = menuBox;
		Wire(optionsButton, showOptions, "ShowObjectAndHideRoot", optionsBox);
		Wire(MenuButton(menuBox.transform, "ExitMainMenuButton", StringsEnum.exitMainMenuButton), "BackToMainClick");
		GameObject optionsBack = MenuButton(optionsBox.transform.Find("background/MenuPanel"), "BackButton", StringsEnum.backButton);
		ButtonActionBehaviour showMenu = optionsBack.AddComponent<ButtonActionBehaviour>();
		showMenu.rootParent = optionsBox;
		Wire(optionsBack, showMenu, "ShowObjectAndHideRoot", menuBox);

		GameObject blocNotes = Make("BlocNotes", null);
		blocNotes.SetActive(false);
		BlocNotesManager notes = blocNotes.AddComponent<BlocNotesManager>();
		Transform page = Make("PageContainer", Make("Background", blocNotes.transform).transform).transform;
		notes.pageButtonContainer = Make("PageButtons", page);
		notes.portraitImage = Make("Portrait", page).AddComponent<Image>();
		Transform pageText = Make("PageText", page).transform;
		notes.pageText = Make("Text", pageText).AddComponent<Text>();
		Make("Scrollbar", pageText).AddComponent<Scrollbar>();
		notes.inputXmlFile = Resources.Load<TextAsset>("BlocNotes");
		CloseButton(blocNotes.transform, "CloseButton", blocNotes);

		// The room gets its Canvas only now, after its children exist, and EpisodeManager receives
		// that Canvas as the starting room.
		episode.startingRoom = room.AddComponent<Canvas>();
		episode.eventSystem = eventSystem;
		episode.dialogBox = dialogBox;
		// Each ConsiderationsBox call builds a new root, so this box is separate from the picture
		// box above and from the menu's box.
		episode.considerationsBox = ConsiderationsBox("ConsiderationsBox");
		episode.examinePictureBox = examinePictureBox;
		episode.menuBox = menuBox;
		episode.optionsBox = optionsBox;
		episode.buttonPrefab = button;
		episode.backgroundButtonPrefab = backgroundButton;
		episode.inventoryItemPrefab = inventoryItem;
		episode.blocNotes = blocNotes;
		episode.mouseClickClip = Resources.Load<AudioClip>("MouseClickSound");
		episode.objectsInteractionClip = Resources.Load<AudioClip>(ResourcesEnum.ObjectsInteractionSound.ToString());
		episode.xmlThoughts = Resources.Load<TextAsset>("Thoughts");
		episode.startingRoomName = "RoomA";
	}

	/// <summary>
	/// Level 2 needs no templates, so it skips BuildAssets and builds a single root named Sample.
	/// The console looks up that name to print the object's position and rotation.
	/// </summary>
	static void BuildSamples()
	{
		GameObject sample = Make("Sample", null);
		sample.AddComponent<MoveSample>();
		sample.AddComponent<RotateSample>();
		sample.AddComponent<SampleInfo>();
	}

	/// <summary>
	/// Objects get a zero size unless one is given. The cast needs each new GameObject to carry a
	/// RectTransform. SetParent with false keeps the local position and size instead of adjusting
	/// them to the parent.
	/// </summary>
	static GameObject Make(string name, Transform parent, float width = 0, float height = 0)
	{
		var go = new GameObject(name);
		((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// One EventTrigger per object collects all entries, reusing an existing one. Entries fire in
	/// the order they were added, and the method is looked up by name with these arguments only
	/// when the event happens.
	/// </summary>
	static void Trigger(GameObject go, EventTriggerType type, Object target, string method, params object[] args)
	{
		EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
		var entry = new EventTrigger.Entry { eventID = type };
		entry.callback.AddPersistentListener(target, method, args);
		trigger.triggers.Add(entry);
	}

	static void Wire(GameObject go, string method) { Wire(go, go.GetComponent<StartMenuButtonBehaviour>(), method); }

	/// <summary>
	/// Needs a Button on the object; otherwise GetComponent gives null and this line throws.
	/// </summary>
	static void Wire(GameObject go, Object target, string method, params object[] args)
	{
		go.GetComponent<Button>().onClick.AddPersistentListener(target, method, args);
	}

	/// <summary>
	/// Every commentary gets commentaryDefault as its default text and a PointerExit entry to
	/// ClearCommentary. Callers that want text on hover add the PointerEnter entry themselves.
	/// </summary>
	static CommentaryBehaviour Commentary(GameObject go, Text commentaryText, StringsEnum textToShow)
	{
		CommentaryBehaviour commentary = go.AddComponent<CommentaryBehaviour>();
		commentary.commentaryText = commentaryText;
		commentary.defaultText = StringsEnum.commentaryDefault;
		commentary.textToShow = textToShow;
		Trigger(go, EventTriggerType.PointerExit, commentary, "ClearCommentary");
		return commentary;
	}

	// a button with its label from the strings, click sound and hover scale
	static GameObject MenuButton(Transform parent, string name, StringsEnum label)
	{
		GameObject go = Make(name, parent, 160, 30);
		go.AddComponent<Button>();
		StartMenuButtonBehaviour behaviour = go.AddComponent<StartMenuButtonBehaviour>();
		behaviour.buttonText = label;
		behaviour.buttonTextContainer = Make("Text", go.transform).AddComponent<Text>();
		ButtonAnimateBehaviour animate = go.AddComponent<ButtonAnimateBehaviour>();
		Trigger(go, EventTriggerType.PointerEnter, animate, "ScaleUp");
		Trigger(go, EventTriggerType.PointerExit, animate, "ScaleDown");
		// The sound listener is added here, before any listener the caller wires afterwards, so
		// the click sound always plays first.
		Wire(go, go.AddComponent<ButtonClickSoundBehaviour>(), "PlaySoundOnClick");
		return go;
	}

	/// <summary>
	/// A MenuButton labelled backButton; its click calls CloseDialog, and CloseDialogBehaviour gets
	/// box through RootParentToClose.
	/// </summary>
	static void CloseButton(Transform parent, string name, GameObject box)
	{
		GameObject close = MenuButton(parent, name, StringsEnum.backButton);
		CloseDialogBehaviour behaviour = close.AddComponent<CloseDialogBehaviour>();
		behaviour.RootParentToClose = box;
		Wire(close, behaviour, "CloseDialog");
	}

	/// <summary>
	/// A 60 by 60 button placed directly under the room. A click plays the sound and then calls the
	/// named method on SceneButtonsBehaviour, and hover shows the hover string in commentaryText.
	/// </summary>
	static GameObject SceneButton(GameObject room, string name, string click, StringsEnum hover, Text commentaryText)
	{
		GameObject go = Make(name, room.transform, 60, 60);
		go.AddComponent<Button>();
		Wire(go, go.AddComponent<ButtonClickSoundBehaviour>(), "PlaySoundOnClick");
		Wire(go, go.AddComponent<SceneButtonsBehaviour>(), click);
		Trigger(go, EventTriggerType.PointerEnter, Commentary(go, commentaryText, hover), "ShowCommentary");
		return go;
	}

	static GameObject ConsiderationsBox(string name)
	{
		GameObject box = Make(name, null);
		box.SetActive(false);
		// The nesting is Background/ConsiderationsContainer/ConsiderationsText, with the Text and
		// Scrollbar inside ConsiderationsText.
		Transform text = Make("ConsiderationsText", Make("ConsiderationsContainer", Make("Background", box.transform).transform).transform).transform;
		Make("Text", text).AddComponent<Text>();
		Make("Scrollbar", text).AddComponent<Scrollbar>();
		// Find succeeds because Background was just made as a direct child of box; the close
		// button hides the whole box.
		CloseButton(box.transform.Find("Background"), "CloseButton", box);
		return box;
	}

	static GameObject OptionsPanel(string name)
	{
		GameObject panel = Make(name, null);
		panel.SetActive(false);
		// The lowercase "background" is the name the menu and game builders look up through
		// background/MenuPanel.
		Transform menuPanel = Make("MenuPanel", Make("background", panel.transform).transform).transform;
		OptionsToggle(menuPanel, "ToggleMusic", "ToggleMusic");
		OptionsToggle(menuPanel, "ToggleSound", "ToggleSounds");
		return panel;
	}

	static void OptionsToggle(Transform parent, string name, string method)
	{
		GameObject go = Make(name, parent, 160, 30);
		Toggle toggle = go.AddComponent<Toggle>();
		// The toggle is switched on before the listener exists, so this starting value cannot
		// reach OptionsMenuBehaviour through onValueChanged.
		toggle.isOn = true;
		OptionsMenuBehaviour behaviour = go.AddComponent<OptionsMenuBehaviour>();
		behaviour.toggle = toggle;
		behaviour.labelTextContainer = Make("Label", go.transform).AddComponent<Text>();
		// No arguments are stored, so InvokePersistent looks for a parameterless method of that
		// name and the toggle's new bool value is not passed on.
		toggle.onValueChanged.AddPersistentListener(behaviour, method);
	}
}

/// <summary> The fade animation's part: when the fade ends, its animation event destroys the overlay. </summary>
public class FadeAnimation : MonoBehaviour
{
	/// <summary>
	/// Seconds left before the overlay is destroyed, counted down by Time.deltaTime in each Update.
	/// </summary>
	float left = 1;

	void Update()
	{
		left -= Time.deltaTime;
		// Once left reaches zero it stays there, so every later Update calls DestroyInstance again
		// until the object is gone.
		if (left <= 0)
			GetComponent<DestroyGameObjectBehaviour>().DestroyInstance();
	}
}
