/*
 * Boots each episode scene and holds its shared state. Awake copies the inspector-assigned objects
 * and clips into static properties, loads the string and thoughts XML, sizes the event status
 * array, and hides the dialog, menu and notes boxes, leaving the starting room inactive. Start
 * then applies a saved game when LoadGame is set, fills the options toggles and activates the
 * active room. Other scripts go through the statics, for instance ChangeRoom to switch rooms or
 * SaveGameData. SaveGameData flattens inventory, event flags and notes pages into SaveData and
 * stores it Base64-encoded in PlayerPrefs under SaveGameName; LoadGameData reverses this and
 * reloads level 0 on any failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

using UnityEngine;
using UnityEngine.UI;

public class EpisodeManager : MonoBehaviour
{
 
	//prefabs
	public Canvas startingRoom;
	public GameObject eventSystem;
	public GameObject dialogBox;
	public GameObject considerationsBox;
	public GameObject examinePictureBox;
	public GameObject menuBox;
	public GameObject optionsBox;
	public GameObject buttonPrefab;
	public GameObject backgroundButtonPrefab;
	public GameObject inventoryItemPrefab;
	public GameObject blocNotes;
	public AudioClip mouseClickClip;
	public AudioClip objectsInteractionClip;
	public TextAsset xmlThoughts;
	
	/// <summary>
	/// Copied into ActiveRoomName on every Awake; a loaded save overwrites it in Start.
	/// </summary>
	public string startingRoomName = "RoomA";
	
	//load game errors
	public static bool LoadGameError = false;
	/// <summary>
	/// Set by LoadGameData just before it reloads level 0; being static, both values survive that
	/// scene change.
	/// </summary>
	public static string LoadGameErrorMessage = string.Empty;
	
	//singleton references
	public static EpisodeManager Instance {get; set;}
    public static AudioSource MusicPlayer { get ; set ; }

	//references
	public static GameObject EventSystem { get; set; }
	public static GameObject DialogBox { get; set; }
	public static GameObject ConsiderationsBox {get; set;}
	public static GameObject ExaminePictureBox {get; set;}
	public static GameObject MenuBox {get; set;}
	public static GameObject OptionsBox {get; set;}
	public static GameObject InventoryContainer {get; set;}
	public static GameObject BlocNotes {get; set ;}

	//prefabs
	public static bool SetupReady {get; set;}
	public static GameObject ButtonPrefab { get; set; }
	public static GameObject BackgroundButtonPrefab { get; set; }
	public static GameObject InventoryItemPrefab { get; set; }
	public static GameObject FadePrefab { get; set; }
	
	//clips
	public static AudioClip MouseClickClip { get; set; }
	public static AudioClip ObjectsInteractionClip { get; set; }
	
	//rooms data
	public static Canvas ActiveRoom { get; set; }
	public static Text ActiveRoomCommentaryText { get; set;}
	public static UnityEngine.Object ActiveRoomScript {get; set;}
	
	//kongregate
	public static GameObject KongregateWrapperObject {get ; set ;}
	
	//from saved game
	public static string ActiveRoomName { get; set; }
	/// <summary>
	/// Static, so these keep their values across scene loads; InitializeOptionsMenu reads
	/// MusicEnabled and SoundEnabled to set the toggles, and PlayClip checks SoundEnabled.
	/// </summary>
	public static bool MusicEnabled { get; set; }
	public static bool SoundEnabled { get; set; }
	public static float Volume { get; set; }
	/// <summary>
	/// When true, Start restores the save named SaveGameName before the room is shown.
	/// </summary>
	public static bool LoadGame { get; set; }
	public static string SaveGameName { get; set; }
	
	//anti-hack system
	public static bool AntiHackActive { get; set; }
	public static string[] AntiHackUrls { get; set; }
	public static bool FglAntiHackMessage { get; set; }
	
	
	
	private void Awake()
	{
		InitializeComponents();
	}
	
	///<summary> useful only at level one </summary>
	private void InitializeComponents()
	{
		
		Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), new Vector2(0, 0), CursorMode.Auto);
		
		//inits fade in when room start
		if(FadePrefab != null)
		{
			// The fade image is stretched to the current screen size before the prefab is
			// instantiated; when no FadePrefab is set, no fade is created.
			Image fadePrefabImage = FadePrefab.transform.GetChild(0).GetComponent<Image>();
			fadePrefabImage.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
			Instantiate(FadePrefab);
		}
		
		// Volume is reset to full on every Awake.
		Volume = 1.0f;
		
		Instance = this;
		EventSystem = eventSystem;
		DialogBox = dialogBox;
		ConsiderationsBox = considerationsBox;
		ExaminePictureBox = examinePictureBox;
		MenuBox = menuBox;
		OptionsBox = optionsBox;
		ButtonPrefab = buttonPrefab;
		BackgroundButtonPrefab = backgroundButtonPrefab;
		InventoryItemPrefab = inventoryItemPrefab;
		BlocNotes = blocNotes;
		
		MusicPlayer = gameObject.GetComponent<AudioSource>();
		
		ObjectsInteractionClip = objectsInteractionClip;
		MouseClickClip = mouseClickClip;
		
		
		ActiveRoomName = startingRoomName;
		
		// SaveGameName is static, so a name set earlier is kept; only a null or empty name falls
		// back to the default.
		if(string.IsNullOrEmpty(SaveGameName))
			SaveGameName = "Test";
		
		//resources paths contents
		BlocNotesManager.BlocNotesWritingSound = Resources.Load<AudioClip>(ResourcesEnum.BlocNotesWritingSound.ToString());
		
		CommonOperations.Instance = gameObject.GetComponent<CommonOperations>();
		
		// If the resource is missing, xmlAsset is null and reading its text throws.
		TextAsset xmlAsset = (TextAsset)Resources.Load("en_Strings");
		StringsManager.XmlStrings = new XmlDocument();
		StringsManager.XmlStrings.LoadXml(xmlAsset.text);
		
		SetupReady = false;
		
		// The starting room is switched on while its commentary text and inventory panel are
		// looked up and the managers are set up. It is switched off again at the end, and Start
		// reactivates whichever room is active by then.
		startingRoom.gameObject.SetActive(true);
		
		//restore commentary text
		ActiveRoom = startingRoom;

		ActiveRoomCommentaryText = ActiveRoom.transform.Find("Commentary/Text").GetComponent<Text>();
		
		InventoryContainer = ActiveRoom.transform.Find("Inventory/InventoryPanel").gameObject;
		
		InventoryManager.Initialize();
		
		//init the event status array
		EventManager.EventStatusList = new bool[EnumHelper.GetLength(typeof(Events))];
		
		ToughtsManager.Initialize(xmlThoughts);
	
		//inits the notes pages
		BlocNotesManager.BlocNotesPages = new List<GameObject>();

		//prepares bloc notes controls
		BlocNotes.SetActive(true);
		
		// The notes object is shown just long enough to clear its page buttons, then hidden again.
		CommonOperations.ClearButtons(BlocNotes.GetComponent<BlocNotesManager>().pageButtonContainer);

		BlocNotes.SetActive(false);
		
		dialogBox.SetActive(false);
		considerationsBox.SetActive(false);
		menuBox.SetActive(false);
		optionsBox.SetActive(false);

		startingRoom.gameObject.SetActive(false);
		
		SetupReady = true;

	}

	private void Start()
	{
		// Loading runs before the room is activated, so the room comes up with the restored
		// ActiveRoomName, inventory and notes.
		if(LoadGame)
			LoadGameData();

		InitializeOptionsMenu(OptionsBox);
		
		ActiveRoom.gameObject.SetActive(true);
	}

	private void LateUpdate()
	{
		RestoreSelection();
	}
	
	///<summary> restore the desinence of last clicked button selection </summary>
	private static void RestoreSelection()
	{
		// Acts only on a left-button press. It re-selects the held inventory item so the click
		// does not drop its highlight, and while examine is active it re-selects the current
		// selection.
		if(Input.GetMouseButtonDown(0))
		{
			//apply desinence to inventory items
			if(InventoryManager.Selected != null)
				EventSystem.GetComponent<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(InventoryManager.Selected);

			//apply desinence to the active button, prevents losing examine descinence
			if(InventoryManager.ExamineActive)
				EventSystem.GetComponent<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(EventSystem.GetComponent<UnityEngine.EventSystems.EventSystem>().currentSelectedGameObject);
		}
	}
	
	///<summary> deactivate and reactivate the active room to load the new room </summary>
	///<params> name  </params>
	public static void ChangeRoom(string destinationRoomName)
	{
		// The name must be set before the toggle; the off/on cycle puts the same Canvas object
		// through deactivation and activation again instead of loading another object.
		ActiveRoomName = destinationRoomName;
		
		ActiveRoom.gameObject.SetActive(false);
		ActiveRoom.gameObject.SetActive(true);
	}

	public static void PlayClip(AudioClip clip)
	{
		// A sound plays only when SoundEnabled is on and a clip is given, as a one-shot at the
		// world origin.
		if (SoundEnabled)
		{
			if (clip != null)
			{
				//play sound
				AudioSource.PlayClipAtPoint(clip, Vector3.zero);
			} 
		}
	}

	/// <summary>
	/// Forwards to the ObjectInteractionManager on this same object, which must be present.
	/// </summary>
	public void ItemsInteractions(GameObject itemSelected, GameObject objectToInteract)
	{
		gameObject.GetComponent<ObjectInteractionManager>().ItemsInteractions(itemSelected, objectToInteract);
	}
	
	///<summary> Init the optionsbox with the corrisponding labels </summary>
	/// <parameter> optionBox </parameter>
	public static void InitializeOptionsMenu(GameObject optionBox)
	{
		// The box is switched on for the setup and off at the end, leaving it hidden;
		// OptionsMenuBehaviour.Start later reads labelText to choose the displayed text.
		optionBox.SetActive(true);
		
		Toggle toggle = optionBox.transform.Find("background/MenuPanel/ToggleMusic").GetComponent<Toggle>();
		toggle.isOn = MusicEnabled;
		toggle.GetComponent<OptionsMenuBehaviour>().labelText = MusicEnabled ? StringsEnum.musicOnText : StringsEnum.musicOffText;
		
		toggle = optionBox.transform.Find("background/MenuPanel/ToggleSound").GetComponent<Toggle>();
		toggle.isOn = SoundEnabled;
		toggle.GetComponent<OptionsMenuBehaviour>().labelText = SoundEnabled ? StringsEnum.soundsOnText : StringsEnum.soundsOffText;
		
		optionBox.SetActive(false);
	}

	private void LoadGameData()
	{
		// step records how far loading got and is reported in the error message; for example,
		// "Step 2" means the Base64 text decoded but deserialization failed.
		int step = 0;
		try
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			// The binder limits which types Deserialize may create; any other type throws
			// SerializationException, which the catch below turns into a load error.
			binaryFormatter.Binder = new SaveDataBinder();

			// A missing key gives an empty string, which decodes to zero bytes, so Deserialize has
			// nothing to read and throws.
			string loadedSave = PlayerPrefs.GetString(SaveGameName);
			step = 1;
			MemoryStream stream = new MemoryStream(Convert.FromBase64String(loadedSave));
			step = 2;
			SaveData loadedData = (SaveData)binaryFormatter.Deserialize(stream);
			step = 3;
			ActiveRoomName = loadedData.ActiveRoomName;
			step = 4;
			//insert inventory items
			for (int i = 0; i < loadedData.InventoryItemResources.Count; i++)
			{
				// The three inventory lists are index-aligned, and the Resources list sets the
				// count.
				InventoryManager.InsertItem(loadedData.InventoryItemNames[i], loadedData.InventoryItemDescriptions[i], loadedData.InventoryItemResources[i]);
			}

			step = 5;
			InventoryManager.RefreshInventory();
			// The saved array replaces the one created in Awake, so its length becomes the saved
			// length.
			step = 6;
			//update pick up items status in worlds
			EventManager.EventStatusList = loadedData.EventStatusList;

			// Notes are stored flat. Page i owns NoteLevelListCount[i] entries of NoteLevelList
			// starting at NoteLevelListStartIndex[i]; with counts 2 and 3, page 1's second note (j
			// = 1) is at 2 + 1 = 3.
			step = 7;
			//restore bloc notes pages with all notes inside
			for (int i = 0;i < loadedData.BlocNotesPagesName.Count; i++)
			{
				step = 8;
				for (int j = 0; j < loadedData.NoteLevelListCount[i]; j++)
				{
					step = 9;
					int numberOfNote;
					// SaveGameData always stores 0 as the first start index, so for page 0 both
					// branches give the same index.
					if(i == 0)
						numberOfNote = i + j;
					else
						numberOfNote = loadedData.NoteLevelListStartIndex[i] + j;
					
					BlocNotesManager.AddNote(loadedData.BlocNotesPagesName[i], loadedData.NoteLevelList[numberOfNote], Color.black, false);
				}
			}
			
			step = 10;
			stream.Close();
		}
		catch (Exception ex)
		{
			// Any failure sets the static error flag and a message with the step and stack trace,
			// then reloads scene 0.
			LoadGameError = true;
			LoadGameErrorMessage = string.Format("\nError in loading the game: {0} Step {1}.\n\nStack Trace:\n{2}", ex.Message, step.ToString(), ex.StackTrace);
			Application.LoadLevel(0);
		}

	}

	public static void SaveGameData()
	{
		try
		{
			// Builds a fresh SaveData from the live inventory objects, event flags and notes
			// pages, then serializes it.
			SaveData saveData = new SaveData();
			//save actual room name
			saveData.ActiveRoomName = ActiveRoomName;

			//save inventory and items
			foreach (GameObject inventoryItem in InventoryManager.InventoryItems)
			{
				// The sprite name must match a ResourcesEnum member, or Enum.Parse throws and the
				// save stops with an error shown. BlocNotesNew is stored as BlocNotes, so a reload
				// shows the plain notes icon.
				ResourcesEnum resourcesEnum = (ResourcesEnum)Enum.Parse(typeof(ResourcesEnum), inventoryItem.GetComponent<Image>().sprite.name);
				//fix for the bloc notes image swap, i need to know in which state it is currently
				if (resourcesEnum != ResourcesEnum.BlocNotesNew)
					saveData.InventoryItemResources.Add(resourcesEnum);
				else
					saveData.InventoryItemResources.Add(ResourcesEnum.BlocNotes);

				saveData.InventoryItemNames.Add(inventoryItem.GetComponent<InventoryItemBehaviour>().ItemName);
				saveData.InventoryItemDescriptions.Add(inventoryItem.GetComponent<InventoryItemBehaviour>().ItemDescription);
			}

			saveData.EventStatusList = EventManager.EventStatusList;

			//save bloc notes pages with all notes inside
			foreach (GameObject blocNotesPage in BlocNotesManager.BlocNotesPages)
			{
				StringsEnum blocNotesPageName = blocNotesPage.GetComponent<BlocNotesPageBehaviour>().PageName;
				
				saveData.BlocNotesPagesName.Add(blocNotesPageName);
				
				List<int> actualNoteLevelList = blocNotesPage.GetComponent<BlocNotesPageBehaviour>().NoteLevelList;
				
				// Each page's start index is the previous start plus the previous count; counts 2
				// and 3 give starts 0 and 2 over a flat list of five notes.
				if(saveData.NoteLevelListStartIndex.Count == 0)
					saveData.NoteLevelListStartIndex.Add(0);
				else
					saveData.NoteLevelListStartIndex.Add(saveData.NoteLevelListStartIndex[saveData.NoteLevelListStartIndex.Count - 1] + saveData.NoteLevelListCount[saveData.NoteLevelListCount.Count - 1]);
				
				saveData.NoteLevelList.AddRange(actualNoteLevelList);
				
				saveData.NoteLevelListCount.Add(actualNoteLevelList.Count);
			}
			
			//serialize and save game
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			MemoryStream stream = new MemoryStream();
			binaryFormatter.Serialize(stream, saveData);
			stream.Flush();
			stream.Position = 0;
			// Base64 turns the binary output into text that PlayerPrefs can store.
			string toSave = Convert.ToBase64String(stream.ToArray());
			stream.Close();
			
			PlayerPrefs.SetString(SaveGameName, toSave);

		}
		catch (Exception ex)
		{
// On failure the error is only shown in the considerations box, and SetString is not reached, so
// the stored save is left unchanged.
CommonOperations.ShowConsiderationsBox(string.Format("Error in saving the game: {0}", ex.Message));
		}
	}

	/// <summary>
	/// Serializable snapshot written by SaveGameData and read by LoadGameData; the constructor
	/// creates every list empty so entries can be added right away.
	/// </summary>
	[Serializable]
	public class SaveData
	{
		//Room
		public string ActiveRoomName { get; set; }
		//Inventory
		public List<ResourcesEnum> InventoryItemResources { get; set; }
		public List<StringsEnum> InventoryItemNames { get; set; }
		public List<StringsEnum> InventoryItemDescriptions { get; set; }
		//items hunt
		public bool[] EventStatusList { get; set; }
		//bloc notes
		public List<StringsEnum> BlocNotesPagesName { get; set; }

		/// <summary>
		/// Per-page note count and first index into NoteLevelList, the flat list holding the note
		/// numbers of every page in page order.
		/// </summary>
		public List<int> NoteLevelListCount { get; set; }

		public List<int> NoteLevelListStartIndex { get; set; }

		public List<int> NoteLevelList { get; set; }

		public SaveData()
		{
			InventoryItemResources = new List<ResourcesEnum>();

			InventoryItemNames = new List<StringsEnum>();

			InventoryItemDescriptions = new List<StringsEnum>();

			BlocNotesPagesName = new List<StringsEnum>();

			NoteLevelListCount = new List<int>();

			NoteLevelListStartIndex = new List<int>();

			NoteLevelList = new List<int>();
		}
	}

	//only the types of the saved game may be read back
	private sealed class SaveDataBinder : SerializationBinder
	{
		/// <summary>
		/// Every type that can appear in a SaveData graph must be listed here, including the list,
		/// element and array types, or loading fails.
		/// </summary>
		private static readonly Type[] AllowedTypes = new Type[]
		{
			typeof(SaveData), typeof(List<ResourcesEnum>), typeof(List<StringsEnum>), typeof(List<int>),
			typeof(ResourcesEnum), typeof(StringsEnum), typeof(ResourcesEnum[]), typeof(StringsEnum[]),
			typeof(int[]), typeof(bool[]), typeof(string)
		};

		public override Type BindToType(string assemblyName, string typeName)
		{
			// The name is resolved exactly as given; an unresolved name yields null and is
			// rejected just like a type that is not in the list.
			Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
			if (type == null || Array.IndexOf(AllowedTypes, type) < 0)
				throw new SerializationException(string.Format("Unexpected type in saved game: {0}", typeName));
			return type;
		}
	}
}
