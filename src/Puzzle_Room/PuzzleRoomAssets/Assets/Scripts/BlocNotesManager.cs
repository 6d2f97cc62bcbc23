/*
 * Keeps the notepad's page buttons in a static list, adds notes to pages or creates pages on
 * demand, and signals unread notes with a sound and a blinking inventory icon. Awake parses the
 * XML note texts that BlocNotesPageBehaviour later queries, and Start opens the first page, so the
 * static page list must already hold at least one button by then. AddNote and DeletePage work by
 * page name, InsertPage and NewNoteFeedback are the shared steps behind them, and
 * RestoreBlocNotesIcon ends the unread state that keeps the blink coroutine running.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

using System.Collections.Generic;
using System.Xml;

public class BlocNotesManager : MonoBehaviour 
{
	public GameObject pageButtonContainer;
	public Image portraitImage;
	public Text pageText;

	/// <summary>
	/// Shared by all instances; each entry is a page button carrying a BlocNotesPageBehaviour, kept
	/// in insertion order, and index 0 is the page Start opens.
	/// </summary>
	public static List<GameObject> BlocNotesPages { get; set; }
	/// <summary>
	/// The page button opened last; BlocNotesPageBehaviour.OnClick sets it and OnEnable hands it to
	/// the event system.
	/// </summary>
	public static GameObject Selected { get; set; }
	/// <summary>
	/// While true, the blink coroutine in CommonOperations keeps alternating the icon sprites.
	/// </summary>
	public static Boolean NewNotesToRead { get; set; }
	public static AudioClip BlocNotesWritingSound { get; set; }
	
	// attributes
	public TextAsset inputXmlFile;
	/// <summary>
	/// Parsed in Awake from inputXmlFile; page lookups query the page elements directly under its
	/// root.
	/// </summary>
	public static XmlDocument XmlNotes = null;

	static GameObject blocNotes = null;
	/// <summary>
	/// While the backing field is null, every read looks the icon up through InventoryManager;
	/// otherwise null is returned.
	/// </summary>
	public static GameObject BlocNotes 
	{
		get 
		{
			if (blocNotes == null) {
				// search current instance
				return InventoryManager.SelectItem (StringsEnum.BlocNotes);
			}
			return null;
		}
	}

	/// <summary>
	/// Awake runs before Start, so the XML is ready when Start opens the first page.
	/// </summary>
	void Awake()
	{
		XmlNotes = new XmlDocument ();		
		XmlNotes.LoadXml(inputXmlFile.text);
	}

	/// <summary>
	/// Opening page 0 fills the portrait and text and turns that button's label black; an empty
	/// page list throws here.
	/// </summary>
	void Start()
	{
		Selected = BlocNotesPages [0];
		Selected.GetComponent<BlocNotesPageBehaviour> ().OnClick ();
	}
	
	void OnEnable()
	{		
		// Focus moves back to the last opened page only once EpisodeManager reports that setup is
		// done.
		if(EpisodeManager.SetupReady)
			EpisodeManager.EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(Selected);
	}
	
	/// <summary>
	/// Uses the page name as both label and commentary, adds no pointer-enter handler, and routes
	/// clicks to BlocNotesPageBehaviour.OnClick.
	/// </summary>
	static void InsertPage(StringsEnum buttonText, int noteLevel, Color startColor, bool playSound)
	{
		InsertPage(null, CommonOperations.ButtonBlocNotesOnClickEventMethod, buttonText, buttonText, EpisodeManager.ActiveRoomCommentaryText, noteLevel, startColor, playSound);
	}

	/// <summary>
	/// Plays the feedback, then clones the button prefab under the manager's pageButtonContainer;
	/// the new button is the last list entry, so each following step addresses index Count - 1, and
	/// its note list starts with noteLevel alone.
	/// </summary>
	static void InsertPage(PointerEnterEventDelegate pointerEnterDelegate, OnClickEventDelegate onClickDelegate, StringsEnum buttonText, StringsEnum buttonCommentary, Text CommentaryText,  int noteLevel, Color startColor, bool playSound)
	{
		NewNoteFeedback(playSound);

		// add button to pane
		BlocNotesPages.Add (CommonOperations.InsertButton (EpisodeManager.BlocNotes.GetComponent<BlocNotesManager> ().pageButtonContainer, pointerEnterDelegate, onClickDelegate, buttonText, buttonCommentary, CommentaryText, EpisodeManager.ButtonPrefab));

		// add page component to page
		BlocNotesPages [BlocNotesPages.Count - 1].AddComponent<BlocNotesPageBehaviour> ();

		// fill in page
		BlocNotesPages [BlocNotesPages.Count - 1].GetComponent<BlocNotesPageBehaviour> ().PageName = buttonText;
		// set current note level
		BlocNotesPages [BlocNotesPages.Count - 1].GetComponent<BlocNotesPageBehaviour> ().NoteLevelList = new List<int> ();
		BlocNotesPages [BlocNotesPages.Count - 1].GetComponent<BlocNotesPageBehaviour> ().NoteLevelList.Add (noteLevel);
		// change text color
		BlocNotesPages [BlocNotesPages.Count - 1].transform.Find ("Text").GetComponent<Text> ().color = startColor;
	}

	/// <summary>
	/// Only the first page whose PageName matches is checked, and a note number it already holds
	/// changes nothing: no recolor and no sound. Example: page X holding [1] plus AddNote(X, 2)
	/// gives [1, 2], recolored to startColor with feedback, while a later AddNote(X, 1) does
	/// nothing. With no match, a new page holding just this note is created.
	/// </summary>
	public static void AddNote(StringsEnum indexButton, int noteNumber,  Color startColor, bool playSound)
	{
		Boolean found = false;

		// search page within list
		foreach (GameObject button in BlocNotesPages) 
		{
			BlocNotesPageBehaviour behaviour = button.GetComponent<BlocNotesPageBehaviour>();

			// add note number if not exists page
			if(behaviour.PageName == indexButton)
			{
				found = true;

				if (!behaviour.NoteLevelList.Contains(noteNumber))
				{
					// change text color
					button.transform.Find ("Text").GetComponent<Text> ().color = startColor;

					// add note
					behaviour.NoteLevelList.Add (noteNumber);
					
					NewNoteFeedback(playSound);
				}

				break;				
			}
		}

		// insert new button if necessary
		if (!found) 
		{			
			InsertPage(indexButton, noteNumber, startColor, playSound);
		}
	}

	/// <summary>
	/// Red text and the sound mark the note as unread until its page is opened.
	/// </summary>
	public static void AddNote(StringsEnum indexButton, int noteNumber)
	{
		AddNote(indexButton, noteNumber, Color.red, true);
	}

	/// <summary>
	/// Removes only the first matching page; leaving the loop right after Remove matters, because
	/// continuing a foreach over a list that has just changed throws InvalidOperationException. An
	/// unknown name does nothing.
	/// </summary>
	public static void DeletePage(StringsEnum indexButton)
	{
		// search page with list
		foreach (GameObject button in BlocNotesPages) 
		{
			BlocNotesPageBehaviour behaviour = button.GetComponent<BlocNotesPageBehaviour>();
			
			// remove page 
			if(behaviour.PageName == indexButton)
			{				
				BlocNotesPages.Remove(button);
				
				GameObject.Destroy(button);

				break;
			}			
		}
	}

	/// <summary>
	/// The icon starts blinking only when the flag goes from false to true, so notes that arrive
	/// while the flag is already set don't start a second blink coroutine. A silent note (playSound
	/// false) sets the flag to false, which also ends a running blink loop.
	/// </summary>
	static void NewNoteFeedback(bool playSound)
	{
		// save previous value to check later if icon state has changed
		bool wasNewNote = NewNotesToRead;
		
		// sound
		if(EpisodeManager.SoundEnabled && BlocNotesWritingSound != null && playSound)
		{
			AudioSource.PlayClipAtPoint(BlocNotesWritingSound, new Vector3());
		}
		
		NewNotesToRead = playSound;

		// blinking icon
		if(!wasNewNote && playSound && BlocNotes != null)
		{
			CommonOperations.Instance.BlinkImage(BlocNotes, Resources.Load<Sprite>(ResourcesEnum.BlocNotes.ToString()), Resources.Load<Sprite>(ResourcesEnum.BlocNotesNew.ToString()));
		}
	}

	/// <summary>
	/// Clearing the flag lets the blink coroutine finish its current step and exit, and the normal
	/// sprite is set at once.
	/// </summary>
	public static void RestoreBlocNotesIcon()
	{
		NewNotesToRead = false;

		if(BlocNotes != null)
		{
			BlocNotes.GetComponent<Image>().sprite = Resources.Load<Sprite>(ResourcesEnum.BlocNotes.ToString());
		}
	}

}
