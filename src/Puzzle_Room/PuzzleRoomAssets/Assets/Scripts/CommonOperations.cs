/*
 * Static helpers shared by the room scripts. They clone button prefabs into containers and wire
 * click and pointer-enter delegates to them, place background buttons at absolute or
 * parent-relative positions, fill the dialog, considerations and examine-picture boxes found by
 * fixed child paths, and combine inventory items. The operations that need coroutines, the music
 * fades and the notepad icon blink, are instance methods reached through the static Instance,
 * which must point to an active component before they are called. Many helpers read shared state
 * from EpisodeManager, such as the music player, the prefabs and the active room's commentary
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System;
using System.Collections;

public class CommonOperations : MonoBehaviour 
{
	/// <summary>
	/// Coroutine host: BlocNotesManager reaches BlinkImage through it, and StartCoroutine needs the
	/// component to be active.
	/// </summary>
	public static CommonOperations Instance { get; set; }
		
	/// <summary>
	/// These three adapt a button to the click or pointer-enter delegates; each expects its
	/// component on the button passed in.
	/// </summary>
	public static void ButtonShowCommentaryEventMethod(GameObject button)
	{
		button.GetComponent<CommentaryBehaviour>().ShowCommentary();
	}
	
	public static void ButtonItemOnClickEventMethod(GameObject button)
	{
		button.GetComponent<InventoryItemBehaviour>().OnClick();
	}

	public static void ButtonBlocNotesOnClickEventMethod(GameObject button)
	{
		button.GetComponent<BlocNotesPageBehaviour>().OnClick();
	}

	// reset all scroll bars, clearing them
	public static void RestoreScrollbars(GameObject rootParent)
	{
		// scrollbars
		Scrollbar[] sbList = rootParent.GetComponentsInChildren<Scrollbar> ();
		// Only active objects are searched, and rootParent itself is included if it has a
		// Scrollbar.
		foreach (Scrollbar scrollbar in sbList)
		{
			scrollbar.value = 1;
		}
	}

	// music
	public void StartMusic()
	{
		// Restarts the player's current clip at EpisodeManager.Volume, fading it out and back in.
		StartMusic (EpisodeManager.MusicPlayer.clip, EpisodeManager.Volume);
	}
	
	// starting music with custom clip and volume
	public void StartMusic(AudioClip clip, float volume)
	{
		StartCoroutine(ChangeMusicCoroutine(clip, volume));
	}
	
	/// <summary>
	/// Fades to silence over 0.5 s and waits the same time so the fade is done before Stop. The
	/// clip is always swapped, but it plays and fades up to volume over 0.1 s only when music is
	/// enabled, so a disabled player keeps the new clip ready.
	/// </summary>
	IEnumerator ChangeMusicCoroutine(AudioClip clip, float volume)
	{				
		iTween.AudioTo(EpisodeManager.MusicPlayer.gameObject, 0f, EpisodeManager.MusicPlayer.pitch, 0.5f);
		yield return new WaitForSeconds (0.5f);
		EpisodeManager.MusicPlayer.Stop ();
		EpisodeManager.MusicPlayer.clip = clip;
		
		// start only if enabled
		if (EpisodeManager.MusicEnabled) 
		{
			EpisodeManager.MusicPlayer.Play();
			iTween.AudioTo(EpisodeManager.MusicPlayer.gameObject, volume, EpisodeManager.MusicPlayer.pitch, 0.1f);
		}
	}
	
	public void StopMusic()
	{
		StartCoroutine(StopMusicCoroutine());
	}
	
	/// <summary>
	/// Same half-second fade and wait as ChangeMusicCoroutine, then Stop.
	/// </summary>
	IEnumerator StopMusicCoroutine()
	{		
		iTween.AudioTo(EpisodeManager.MusicPlayer.gameObject, 0f, EpisodeManager.MusicPlayer.pitch, 0.5f);
		yield return new WaitForSeconds (0.5f);
		EpisodeManager.MusicPlayer.Stop ();
	}
	
	// UI utils	
	public void BlinkImage(GameObject spriteContainerToBlink, Sprite sprite1, Sprite sprite2)
	{
		StartCoroutine(BlinkImageCoroutine(spriteContainerToBlink, sprite1, sprite2));		
	}
	
	/// <summary>
	/// Shows sprite2 and then sprite1 for 0.5 s each, one cycle per second, while the unread flag
	/// holds; the flag is checked only after sprite1 is back, so any run ends with sprite1 shown.
	/// </summary>
	IEnumerator BlinkImageCoroutine(GameObject spriteContainerToBlink, Sprite sprite1, Sprite sprite2)
	{
		while(BlocNotesManager.NewNotesToRead)
		{
			spriteContainerToBlink.GetComponent<Image>().sprite = sprite2;
			
			yield return new WaitForSeconds(0.5f);
			
			spriteContainerToBlink.GetComponent<Image>().sprite = sprite1;
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// Plays the interaction sound and shows the considerations box with combineText, then removes
	/// the items flagged for removal, adds the new item and clears the inventory selection.
	/// </summary>
	public static void CombineItems(Text considerationsBoxText, StringsEnum combineText, GameObject item1, Boolean item1Remove, GameObject item2, Boolean item2Remove, StringsEnum newItemName, StringsEnum newItemDescription, ResourcesEnum newItemResource, Text commentaryText)
	{
		// integrate sound for combining items
		if(EpisodeManager.SoundEnabled)
		{
			AudioSource.PlayClipAtPoint(EpisodeManager.ObjectsInteractionClip, new Vector3());
		}
		
		considerationsBoxText.text = StringsManager.GetStringValue(combineText);
		EpisodeManager.ConsiderationsBox.SetActive (true);
		
		if(item1Remove)
		{
			InventoryManager.RemoveItem(item1);
		}
		
		if(item2Remove)
		{
			InventoryManager.RemoveItem(item2);
		}
		
		InventoryManager.InsertItem (newItemName, newItemDescription, newItemResource);
		InventoryManager.DeselectSelectedItem ();
	}

	/// <summary>
	/// Destroyed objects are removed only at the end of the frame, so the container still reports
	/// the old buttons until then; only active buttons are found, including one on the container
	/// itself.
	/// </summary>
	public static void ClearButtons(GameObject buttonsContainer)
	{
		// remove current buttons
		Button[] buttonList = buttonsContainer.GetComponentsInChildren<Button> ();
		foreach (Button tempButton in buttonList)
		{
			GameObject.Destroy(tempButton.gameObject);
		}
	}

	/// <summary>
	/// Clones the prefab and parents it with worldPositionStays false, so it keeps its local layout
	/// values. The prefab must carry a Button, a CommentaryBehaviour and, when a pointer-enter
	/// delegate is given, an EventTrigger, because these are used without null checks; the label
	/// Text is optional. The clone is returned so callers can add components or move it.
	/// </summary>
	public static GameObject InsertButton(GameObject buttonsContainer, PointerEnterEventDelegate pointerEnterDelegate, OnClickEventDelegate onClickDelegate, StringsEnum buttonText, StringsEnum buttonCommentary, Text CommentaryText, GameObject buttonPrefab)
	{
		// insert new item into correspondent Panel:
		GameObject button = (GameObject)Instantiate(buttonPrefab);
		// get button component to add interaction to
		Button buttonBehaviour = button.GetComponent<Button> ();

		// insert text
		if(button.GetComponentInChildren<Text>() != null)
			button.GetComponentInChildren<Text>().text =  StringsManager.GetStringValue(buttonText);

		// insert into panel
		button.transform.SetParent(buttonsContainer.transform, false);

		// commentary
		CommentaryBehaviour cb = button.GetComponent<CommentaryBehaviour> ();
		// objectName holds the label's string id and textToShow the hover text that ShowCommentary
		// writes into CommentaryText.
		cb.commentaryText = CommentaryText;
		cb.textToShow = buttonCommentary;
		cb.objectName = buttonText;

		// add onClick listener
		if (onClickDelegate != null)
		{
			// The lambda captures the clone, so the delegate always receives this new button
			// rather than the prefab.
			buttonBehaviour.onClick.AddListener(() => {
				onClickDelegate(button);											  
			});	
		}
		
		// add pointer enter listener as event trigger
		if (pointerEnterDelegate != null)
		{
			EventTrigger trigger = button.GetComponent<EventTrigger>();
			
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerEnter;
			entry.callback = new EventTrigger.TriggerEvent();
			
			// add listener on entry callback, since we don't wanna loose other input value data
			entry.callback.AddListener( (eventData) => { pointerEnterDelegate(button); } );
			
			// Adds to any triggers the prefab's EventTrigger already has instead of replacing
			// them.
			trigger.triggers.Add(entry);
		}

		return button;
	}

	// print text in commentary text input
	// insert formated primary text if not null
	// OBS: always use it on other parents than commentary area
	public static void InsertFormattedText(Text textContainer, string text, bool firstLineTab = false)
	{
		// Example: "Hi" becomes NewLine followed by a tab and "Hi" when firstLineTab is set, or
		// NewLine and "Hi" without it; the leading line break is always added.
		if (firstLineTab) {
			textContainer.text  = string.Format ("{0}\t{1}", Environment.NewLine, text);
		} else {
			textContainer.text  = string.Format ("{0}{1}", Environment.NewLine, text);
		}
	}

	public static void InsertFormattedText(string text)
	{
		// Writes to the active room's commentary text, with the first-line tab.
		InsertFormattedText (EpisodeManager.ActiveRoomCommentaryText, text, true);
	}

	/// <summary>
	/// Each target may be null and is then skipped; the dialogue text gets the leading line break
	/// but no tab.
	/// </summary>
	public static void InsertDialogDetails(Image portraitImage, Text nameText, Text dialogueText, Sprite portraitSprite, StringsEnum nameString, StringsEnum dialogueString)
	{
		if(portraitImage != null)
		{
			portraitImage.sprite = portraitSprite;
		}

		if(nameText != null)
		{
			nameText.text = StringsManager.GetStringValue(nameString);
		}
		
		if(dialogueText != null)
		{
			CommonOperations.InsertFormattedText(dialogueText, StringsManager.GetStringValue(dialogueString));
		}
	}

	/// <summary>
	/// Fills the four outputs from fixed child paths under dialogBox; if any path is missing, Find
	/// returns null and the call throws, so the dialog's hierarchy must use these names.
	/// </summary>
	public static void GetDialogueBoxComponents(GameObject dialogBox, ref Image portraitImage, ref Text nameText, ref Text dialogueText, ref GameObject optionPanel)
	{
		portraitImage = dialogBox.transform.Find("Background/DialogueContainer/PortraitContainer/Image").gameObject.GetComponent<Image>();
		nameText = dialogBox.transform.Find("Background/DialogueContainer/NameContainer/Text").gameObject.GetComponent<Text>();
		dialogueText = dialogBox.transform.Find("Background/DialogueContainer/DialogueText/Text").gameObject.GetComponent<Text>();
		optionPanel = dialogBox.transform.Find("Background/DialogueContainer/DialogueOptions/OptionPanel").gameObject;
	}

	/// <summary>
	/// The text is written before the box is activated, so it opens already filled.
	/// </summary>
	public static void ShowConsiderationsBox(string textToShow)
	{	
		Text text = EpisodeManager.ConsiderationsBox.transform.Find("Background/ConsiderationsContainer/ConsiderationsText/Text").gameObject.GetComponent<Text>();
		text.text = textToShow;
		EpisodeManager.ConsiderationsBox.SetActive(true);
	}

	public static void ShowConsiderationsBox(StringsEnum textToShow)
	{	
		ShowConsiderationsBox(StringsManager.GetStringValue(textToShow));
	}
	
	/// <summary>
	/// Reuses the considerations container path inside the examine box; if resourceName matches no
	/// sprite, Resources.Load returns null and the image is left without a sprite.
	/// </summary>
	public static void ShowExaminePictureBox(string itemDescription, string resourceName)
	{
		Text text = EpisodeManager.ExaminePictureBox.transform.Find("Background/ConsiderationsContainer/ConsiderationsText/Text").gameObject.GetComponent<Text>();
		Image item = EpisodeManager.ExaminePictureBox.transform.Find("Background/ConsiderationsContainer/PictureImage").gameObject.GetComponent<Image>();
		
		text.text = itemDescription;
		item.sprite = Resources.Load<Sprite>(resourceName);
		
		EpisodeManager.ExaminePictureBox.SetActive(true);
	}
	
	public static void ShowExaminePictureBox(StringsEnum itemDescription, string resourceName)
	{
		ShowExaminePictureBox (StringsManager.GetStringValue (itemDescription), resourceName);
	}

	// special buttons (background)
	public static GameObject InsertBackgroundButton(GameObject buttonsContainer, PointerEnterEventDelegate pointerEnterDelegate, OnClickEventDelegate onClickDelegate, StringsEnum buttonText, StringsEnum buttonCommentary, ResourcesEnum resourceEnum, Vector3 localPosition)
	{
		// Absolute-position variant: the button stays at localPosition and does not follow the
		// container's size.
		return InsertBackgroundButton(buttonsContainer, pointerEnterDelegate, onClickDelegate, buttonText, buttonCommentary, resourceEnum, localPosition, false, Vector2.zero);
	}

	/// <summary>
	/// Clones the background prefab with the active room's commentary text and swaps in the sprite
	/// named by resourceEnum only if that resource exists; otherwise the prefab's sprite stays.
	/// When relative is set, it adds ButtonRelativePositionBehaviour, which from then on recomputes
	/// the position every frame.
	/// </summary>
	static GameObject InsertBackgroundButton(GameObject buttonsContainer, PointerEnterEventDelegate pointerEnterDelegate, OnClickEventDelegate onClickDelegate, StringsEnum buttonText, StringsEnum buttonCommentary, ResourcesEnum resourceEnum, Vector3 localPosition, bool relative, Vector2 relativePosition)
	{
		GameObject item = InsertButton (buttonsContainer, pointerEnterDelegate, onClickDelegate, buttonText, buttonCommentary, EpisodeManager.ActiveRoomCommentaryText, EpisodeManager.BackgroundButtonPrefab);
		Sprite sprite = Resources.Load<Sprite> (resourceEnum.ToString ());
		if (sprite != null) {
			item.GetComponent<Image> ().sprite = Resources.Load<Sprite> (resourceEnum.ToString ());
		}
		item.transform.localPosition = localPosition;
		
		if(relative)
		{
			item.AddComponent<ButtonRelativePositionBehaviour>();
			item.GetComponent<ButtonRelativePositionBehaviour>().RelativePosition = relativePosition;
		}

		return item;
	}

	/// <summary>
	/// Computes the first position from the container's current rect, so the button is in place
	/// before the added behaviour's first Update: a 1024×768 container and (0.5, 0.25) give (512,
	/// 192, 0). The container must have a RectTransform.
	/// </summary>
	public static GameObject InsertBackgroundButton(GameObject buttonsContainer, PointerEnterEventDelegate pointerEnterDelegate, OnClickEventDelegate onClickDelegate, StringsEnum buttonText, StringsEnum buttonCommentary, ResourcesEnum resourceEnum, Vector2 relativePosition)
	{
		Vector3 newPosition = Vector3.zero;
		
		RectTransform rectParent = buttonsContainer.GetComponent<RectTransform>();
		
		float parentWidth = rectParent.rect.width;
		float parentHeight = rectParent.rect.height;
		
		newPosition.x = parentWidth * relativePosition.x;
		newPosition.y = parentHeight * relativePosition.y;
		
		return InsertBackgroundButton (buttonsContainer, pointerEnterDelegate, onClickDelegate, buttonText, buttonCommentary, resourceEnum, newPosition, true, relativePosition);
	}

	// regular buttons
	public static GameObject InsertButton(GameObject buttonsContainer, PointerEnterEventDelegate pointerEnterDelegate, OnClickEventDelegate onClickDelegate, StringsEnum buttonText, StringsEnum buttonCommentary)
	{
		// Uses the default button prefab and the active room's commentary text.
		return InsertButton (buttonsContainer, pointerEnterDelegate, onClickDelegate, buttonText, buttonCommentary, EpisodeManager.ActiveRoomCommentaryText, EpisodeManager.ButtonPrefab);
	}
}
