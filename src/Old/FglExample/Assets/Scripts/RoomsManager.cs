/*
 * Runs one room of a point-and-click scene from an XML definition. The room element that matches
 * EpisodeManager.ActiveRoomName supplies the music, background, buttons, starting events, a
 * per-room counter and a global event. Awake parses the XML once, and each OnEnable calls
 * StartRoom, which sets activeRoomNode; every later method reads the room through that field.
 * DrawActionButtons creates the buttons and attaches each one's XML node, so
 * ButtonOnClickEventMethod reads the click actions from that node. VerifyEvents checks conditions
 * against EventManager.EventStatusList and EvaluateEvents writes to it, so each action can change
 * which backgrounds, buttons and events apply next.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;

public class RoomsManager : MonoBehaviour {

	/// <summary>
	/// Source of the rooms XML. It is parsed again from this asset whenever a counter action asks
	/// for a reset, which discards any runtime edits made to the parsed document.
	/// </summary>
	public TextAsset inputRoomsManagerXml;
	/// <summary>
	/// Parsed document that changeposition actions edit in place, so moved buttons keep their new
	/// position on later draws until the next reload.
	/// </summary>
	private XmlDocument xmlRooms;
	private XmlNode activeRoomNode;

	// global values
	private bool resetXml;

	// button events fields
	private AudioClip roomMusic;
	private GameObject sceneBackground;
	private int counterValue;
	/// <summary>
	/// Counter settings come from the room's counterconfig element. A room without one keeps the
	/// values left by the previous room.
	/// </summary>
	private int RESET_COUNTER_VALUE;
	private int MAX_COUNTER_VALUE;
	/// <summary>
	/// When true, each SetCounter call adds one; when false, SetCounter stores the value it is
	/// given.
	/// </summary>
	private bool isCounter;

	// global events fields
	private bool globalEventConfigured;
	/// <summary>
	/// Whether the globalevent conditions held when the last room with a globalevent element
	/// started. SetGlobalCounter leaves the counter alone while this is false.
	/// </summary>
	private bool globalEventActive;
	/// <summary>
	/// Set when the global counter reaches its maximum during a click. It makes
	/// ButtonOnClickEventMethod skip the button's own actions, and it is cleared at the end of that
	/// click.
	/// </summary>
	private bool globalEventExecute;
	/// <summary>
	/// Counts toward GLOBAL_MAX_COUNTER_VALUE and is not reset when another room starts, so the
	/// count carries across rooms.
	/// </summary>
	private int globalCounterValue;
	private int GLOBAL_RESET_COUNTER_VALUE;
	private int GLOBAL_MAX_COUNTER_VALUE;
	private bool globalIsCounter;

	// Unity methods

	public void Awake()
	{
		// Awake runs before OnEnable on the same object, so the document already exists when
		// StartRoom queries it.
		LoadXml ();
	}

	void OnEnable() 
	{
		// Runs on every enable, so re-enabling the object restarts the room and repeats its music,
		// buttons, starting events and saves.
		StartRoom (EpisodeManager.ActiveRoomName);
	}

	// private methods

	// load rooms events xml
	private void LoadXml()
	{
		xmlRooms = new XmlDocument(); 
		xmlRooms.LoadXml(inputRoomsManagerXml.text);
	}

	// start the xml rooms definitions
	private void StartRoom(string roomName)
	{
		// load the active room's xml
		string roomNodePath = string.Format ("room[@name='{0}']", roomName);
		// Every other lookup in this class reads from this node, so it must be set before any
		// drawing or click handling.
		activeRoomNode = xmlRooms.DocumentElement.SelectSingleNode(roomNodePath);

		// room music
		XmlNode musicNode = activeRoomNode.SelectSingleNode ("music");
		roomMusic = Resources.Load<AudioClip>(musicNode.Attributes["resource"].InnerText.Trim());

		// room image background
		sceneBackground = transform.Find("SceneBackground").gameObject;

		// room's refresh commentary to StringsEnum
		sceneBackground.GetComponent<CommentaryBehaviour>().textToShow = (StringsEnum) Enum.Parse (typeof(StringsEnum), activeRoomNode.SelectSingleNode("commentary").Attributes["string"].InnerText.Trim());

		// room music
		int volumeDivider = 1;
		// The optional volumedivider divides the episode volume, and a missing or zero divider
		// means 1. For example, volume 1 with divider 4 plays at 0.25.
		if (musicNode.Attributes["volumedivider"] != null)
		{
			volumeDivider = int.Parse(musicNode.Attributes["volumedivider"].InnerText.Trim());
			volumeDivider = volumeDivider == 0 ? 1 : volumeDivider;
		}
		CommonOperations.Instance.StartMusic(roomMusic, EpisodeManager.Volume / volumeDivider);

		// draw rooms buttons and background
		DrawActionButtons ();

		// save
		XmlNode saveNode = activeRoomNode.SelectSingleNode ("savegame");
		// The savegame element only has to exist; its content is not read.
		if (saveNode != null) 
		{
			EpisodeManager.SaveGameData();
		}

		// counter config
		XmlNode counterConfigNode = activeRoomNode.SelectSingleNode ("counterconfig");
		// These settings are read on every room start, so entering a room with counterconfig puts
		// its counter back to the reset value.
		if (counterConfigNode != null) 
		{
			RESET_COUNTER_VALUE = int.Parse(counterConfigNode.Attributes["resetValue"].InnerText.Trim());
			MAX_COUNTER_VALUE = int.Parse(counterConfigNode.Attributes["maxValue"].InnerText.Trim());
			counterValue = RESET_COUNTER_VALUE;
			isCounter = bool.Parse(counterConfigNode.Attributes["isCounter"].InnerText.Trim());
		}

		// starting events
		XmlNodeList startingEventsNode = activeRoomNode.SelectNodes ("startingevent");
		// Starting events run in document order each time the room starts. Event values written by
		// one can change whether the following ones pass their activeif and disabledif checks.
		foreach (XmlNode startingNode in startingEventsNode)
		{
			XmlAttribute activeIfAttribute = startingNode.Attributes["activeif"];
			// A missing activeif counts as met and a missing disabledif counts as not met, so an
			// element with no conditions always applies.
			bool activeIf = VerifyEvents(activeIfAttribute, true);			

			XmlAttribute disabledIfAttribute = startingNode.Attributes["disabledif"];
			bool disabledIf = VerifyEvents(disabledIfAttribute, false);			

			// event active and does not have any disabled event active
			if (activeIf && !disabledIf)
			{
				// save flag
				XmlNode startingSaveNode = startingNode.SelectSingleNode("savegame");
				if (startingSaveNode != null) 
				{
					EpisodeManager.SaveGameData();
				}

				// evaluate consideration
				XmlNode considerationNode = startingNode.SelectSingleNode ("consideration");
				EvaluateConsiderationNode(considerationNode);

				// evaluate dialogue
				XmlNode dialogueNode = startingNode.SelectSingleNode ("dialogue");
				EvaluateDialogueNode (dialogueNode);

				// evaluate new events
				XmlNodeList eventsNode = startingNode.SelectNodes ("events/event");
				EvaluateEvents(eventsNode);
			}		
		}

		// global events
		XmlNode globalEventNode = activeRoomNode.SelectSingleNode ("globalevent");
		if (globalEventNode != null)
		{
			// The global limits are read only the first time any room with a globalevent starts,
			// because nothing in this class clears globalEventConfigured.
			if (!globalEventConfigured)
			{
				// counter config
				globalEventConfigured = true;
				GLOBAL_RESET_COUNTER_VALUE = int.Parse(globalEventNode.Attributes["counterResetValue"].InnerText.Trim());
				GLOBAL_MAX_COUNTER_VALUE = int.Parse(globalEventNode.Attributes["counterMaxValue"].InnerText.Trim());
				globalCounterValue = GLOBAL_RESET_COUNTER_VALUE;
				globalIsCounter = bool.Parse(globalEventNode.Attributes["isCounter"].InnerText.Trim());
			}

			XmlAttribute activeIfAttribute = globalEventNode.Attributes["activeif"];
			bool activeIf = VerifyEvents(activeIfAttribute, true);				
			
			XmlAttribute disabledIfAttribute = globalEventNode.Attributes["disabledif"];
			bool disabledIf = VerifyEvents(disabledIfAttribute, false);				

			// event active and does not have any disabled event active
			if (activeIf && !disabledIf)
			{
				// Only rooms with a globalevent element update this flag; any other room keeps the
				// last value.
				globalEventActive = true;
			}
			else
			{
				globalEventActive = false;
			}
		}
	}

	/// <summary>
	/// Picks the room background and rebuilds the buttons from the current event flags. It also
	/// runs after a click that has refreshRoom, so the room shows the events that click just set.
	/// </summary>
	public void DrawActionButtons()
	{
		// load background
		XmlNodeList backgroundNodes = activeRoomNode.SelectNodes ("background");		
		// Only the first background whose conditions hold is used. If none holds, the current
		// sprite stays.
		foreach (XmlNode backNode in backgroundNodes)
		{
			// apply the conditions used when selecting the buttons (combined with , or +)
			XmlAttribute activeIfAttribute = backNode.Attributes["activeif"];
			bool activeIf = VerifyEvents(activeIfAttribute, true);			
			
			XmlAttribute disabledIfAttribute = backNode.Attributes["disabledif"];
			bool disabledIf = VerifyEvents(disabledIfAttribute, false);			
			
			if (activeIf && !disabledIf)
			{
				string resourceBackground = backNode.Attributes["resource"].InnerText.Trim();
				sceneBackground.GetComponent<Image>().sprite = Resources.Load<Sprite>(resourceBackground);
				break;
			}
		}

		// Existing buttons are cleared first so that a redraw does not duplicate them.
		CommonOperations.ClearButtons(sceneBackground);

		// load buttons
		XmlNodeList buttonNodes = activeRoomNode.SelectNodes ("buttons/button");
		foreach (XmlNode buttonNode in buttonNodes)
		{
			// apply the conditions used when selecting the buttons (combined with , or +)
			XmlAttribute activeIfAttribute = buttonNode.Attributes["activeif"];
			bool activeIf = VerifyEvents(activeIfAttribute, true);			
			
			XmlAttribute disabledIfAttribute = buttonNode.Attributes["disabledif"];
			bool disabledIf = VerifyEvents(disabledIfAttribute, false);			

			// Every button whose conditions hold is drawn, in document order.
			if (activeIf && !disabledIf)
			{
				// load the item definition
				StringsEnum itemName = (StringsEnum) Enum.Parse(typeof(StringsEnum), buttonNode.Attributes["nameString"].InnerText.Trim());
				StringsEnum itemDescription = (StringsEnum) Enum.Parse(typeof(StringsEnum), buttonNode.Attributes["descriptionString"].InnerText.Trim());
				ResourcesEnum icon = (ResourcesEnum) Enum.Parse(typeof(ResourcesEnum), buttonNode.Attributes["iconResource"].InnerText.Trim());

				// position
				string[] relativePosition = buttonNode.Attributes["position"].InnerText.Trim().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

				// offset (how much to increase or decrease position from the counter value, if counter != 0)
				Vector2 offset = Vector2.zero;
				XmlAttribute offsetAttribute = buttonNode.Attributes["offset"];
				if (offsetAttribute != null)
				{
					string[] offsetText = offsetAttribute.InnerText.Trim().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
					// Offset and position are each two numbers separated by ';'. A decimal comma
					// is turned into a point before invariant parsing, so '0,5;0,25' gives (0.5,
					// 0.25) on any device culture.
					offset = new Vector2(float.Parse(offsetText[0].Replace(",", "."), CultureInfo.InvariantCulture), float.Parse(offsetText[1].Replace(",", "."), CultureInfo.InvariantCulture));
				}

				// The offset is added to the base position. For example, position 0.5;0.25 with
				// offset 0.1;0 gives (0.6, 0.25), which is passed on as a relative position.
				Vector2 relativePositionWithOffset = new Vector2(float.Parse(relativePosition[0].Replace(",", "."), CultureInfo.InvariantCulture) + offset.x
				                                                 , float.Parse(relativePosition[1].Replace(",", "."), CultureInfo.InvariantCulture) + offset.y);

				// insert the new button
				GameObject buttonObject =  CommonOperations.InsertBackgroundButton(sceneBackground
				                                                                   , CommonOperations.ButtonShowCommentaryEventMethod
				                                                                   , ButtonOnClickEventMethod
				                                                                   , itemName
				                                                                   , itemDescription
				                                                                   , icon
				                                                                   , relativePositionWithOffset);

				// store the click event from the click in RoomButtonBehaviour
				RoomButtonBehaviour roomButtonBehaviour = buttonObject.GetComponent<RoomButtonBehaviour>();
				// The click handler reads its actions from this node, which keeps the drawn button
				// tied to its XML, including later position edits.
				roomButtonBehaviour.ButtonNode = buttonNode;
			}
		}
	}

	// start the click event logic
	public void ButtonOnClickEventMethod(GameObject button)
	{
		// get the button definition
		XmlNode buttonNode = button.GetComponent<RoomButtonBehaviour>().ButtonNode;
		// objectInteraction is read on every click. It decides whether a selected inventory item
		// is offered to this button or simply deselected.
		bool objectInteraction = bool.Parse(buttonNode.Attributes["objectInteraction"].InnerText.Trim());

		// deselect the examine tool
		if (InventoryManager.DeselectExamineButton()) 
		{
			// A click that only turns off the examine tool ends here without running any button
			// action.
			return;
		}

		// interacting with background objects
		if (objectInteraction)
		{
			// there is an item from the inventory selected
			if (InventoryManager.RoomActionButtonsSelectedItemInteraction(button))
			{
				// When the inventory handles the selected item against this button, the button's
				// own actions are skipped.
				return;
			}
		}
		else
		{
			// deselect the selected inventory item
			if (InventoryManager.DeselectSelectedItem())
			{
				// On a non-interactive button, a click that deselects an item ends with the
				// deselect.
				return;
			}
		}

		// evaluates global counter
		XmlNode setGlobalCounterNode = buttonNode.SelectSingleNode ("setglobalcounter");
		// The global counter is updated before the button's actions. If it reaches its maximum,
		// globalEventExecute makes every action below skip for this click.
		if (setGlobalCounterNode != null)
		{
			XmlAttribute valueAttribute = setGlobalCounterNode.Attributes["value"];
			if (valueAttribute != null)
			{
				SetGlobalCounter(int.Parse(valueAttribute.InnerText.Trim()));
			}
			else
			{
				// A missing value passes 0, which matters only when the global counter is not in
				// counting mode.
				SetGlobalCounter(0);
			}
		}

		// start evaluating button events
		if (!globalEventExecute) 
		{
			// save flag
			XmlNode saveNode = buttonNode.SelectSingleNode ("savegame");
			if (saveNode != null) 
			{
				EpisodeManager.SaveGameData();
			}

			// change the active music
			XmlNode startMusicNode = buttonNode.SelectSingleNode ("startmusic");
			if (startMusicNode != null) 
			{
				string music = startMusicNode.Attributes["resource"].InnerText.Trim();
				// Button music plays at the plain episode volume, without the room's volume
				// divider.
				CommonOperations.Instance.StartMusic (Resources.Load<AudioClip>(music), EpisodeManager.Volume);
			}

			// sound effect
			XmlNode soundEffectNode = buttonNode.SelectSingleNode ("soundfx");
			if (soundEffectNode != null)
			{
				string soundFx = soundEffectNode.Attributes["resource"].InnerText.Trim();
				EpisodeManager.PlayClip(Resources.Load<AudioClip>(soundFx));
			}

			// zoom image
			XmlNode zoomImageNode = buttonNode.SelectSingleNode ("zoomimage");
			EvaluateZoomImageNode(zoomImageNode);
			
			// thinking
			XmlNode considerationNode = buttonNode.SelectSingleNode ("consideration");
			EvaluateConsiderationNode(considerationNode);

			// dialog
			XmlNode dialogueNode = buttonNode.SelectSingleNode ("dialogue");
			EvaluateDialogueNode(dialogueNode);

			// notes
			XmlNodeList notesNodeList = buttonNode.SelectNodes ("notes/note");
			// noteNumber defaults to 0 and isAdd defaults to true; a removal deletes by note name
			// only.
			foreach (XmlNode noteNode in notesNodeList)
			{
				// note string
				StringsEnum noteName = (StringsEnum) Enum.Parse(typeof(StringsEnum), noteNode.Attributes["noteName"].InnerText.Trim());
				int noteNumber = 0;
				if (noteNode.Attributes["noteNumber"] != null)
				{
					noteNumber = int.Parse(noteNode.Attributes["noteNumber"].InnerText.Trim());
				}

				// add or remove note
				bool isAdd = true;
				if (noteNode.Attributes["isAdd"] != null)
				{
					isAdd = bool.Parse(noteNode.Attributes["isAdd"].InnerText.Trim());
				}

				if (isAdd)
				{
					// display in opened notebook
					BlocNotesManager.AddNote(noteName, noteNumber);
				}
				else
				{
					// remove page
					BlocNotesManager.DeletePage(noteName);
				}
			}

			// inventory manager
			XmlNodeList itemsNodeList = buttonNode.SelectNodes ("items/item");
			foreach (XmlNode itemNode in itemsNodeList)
			{
				// load the item definition
				StringsEnum itemName = (StringsEnum) Enum.Parse(typeof(StringsEnum), itemNode.Attributes["name"].InnerText.Trim());
				StringsEnum itemDescription =(StringsEnum) Enum.Parse(typeof(StringsEnum), itemNode.Attributes["description"].InnerText.Trim());
				ResourcesEnum icon = (ResourcesEnum) Enum.Parse(typeof(ResourcesEnum), itemNode.Attributes["iconResource"].InnerText.Trim());
				Events eventId = (Events)Enum.Parse(typeof(Events), itemNode.Attributes["event"].InnerText.Trim());
				bool isAdd = bool.Parse(itemNode.Attributes["isAdd"].InnerText.Trim());
				
				// Each item change is tied to an event flag and happens only while that flag is
				// false. Setting the flag to true makes the add or removal happen once, even if
				// the button is clicked again.
				if (!EventManager.EventStatusList[(int) eventId])
				{
					// add the new item
					EventManager.EventStatusList[(int) eventId] = true;
					if (isAdd)
					{
						InventoryManager.InsertItem(itemName, itemDescription, icon);
					}
					else
					{
						InventoryManager.RemoveItem(itemName);
					}

					// deselect the selected inventory item (mainly for combining with selected item)
					InventoryManager.DeselectSelectedItem();					
				}
			}

			// counter value
			XmlNode setCounterNode = buttonNode.SelectSingleNode ("setcounter");
			// setcounter without a value passes 0. In counting mode the value is ignored and the
			// counter goes up by one.
			if (setCounterNode != null)
			{
				XmlAttribute valueAttribute = setCounterNode.Attributes["value"];
				if (valueAttribute != null)
				{
					SetCounter(int.Parse(valueAttribute.InnerText.Trim()));
				}
				else
				{
					SetCounter(0);
				}
			}

			// change item's position
			XmlNode changePositionNode = buttonNode.SelectSingleNode ("changeposition");
			// changeposition rewrites the attributes of every button in this room whose nameString
			// equals name, inside the parsed document. The new place appears on the next draw, for
			// example through refreshRoom below.
			if (changePositionNode != null)
			{
				XmlAttribute nameAttribute = changePositionNode.Attributes["name"];
				XmlAttribute absoluteAttribute = changePositionNode.Attributes["absolute"];
				XmlAttribute counterMultiplierAttribute = changePositionNode.Attributes["counterMultiplier"];

				XmlNodeList buttonNodes = activeRoomNode.SelectNodes ("buttons/button");
				foreach (XmlNode buttonModifyNode in buttonNodes)
				{
					// name
					if (buttonModifyNode.Attributes["nameString"].InnerText.Trim().Equals(nameAttribute.InnerText.Trim()))
					{
						// absolute positioning (clear offset)
						if (absoluteAttribute != null)
						{
							// absolute overwrites the base position attribute; only
							// counterMultiplier touches the offset attribute.
							buttonModifyNode.Attributes["position"].InnerText = absoluteAttribute.InnerText.Trim();
                        }
						// counter multiplier for offset positioning
						if (counterMultiplierAttribute != null)
						{
							string[] offsetMultiplierText = counterMultiplierAttribute.InnerText.Trim().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
							// The offset is the multiplier times the current room counter. For
							// example, multiplier 0,1;0 with counterValue 3 gives 0.3;0. An offset
							// attribute is created when the button has none.
							Vector2 offset = new Vector2(float.Parse(offsetMultiplierText[0].Replace(",", "."), CultureInfo.InvariantCulture) * counterValue
							                             , float.Parse(offsetMultiplierText[1].Replace(",", "."), CultureInfo.InvariantCulture) * counterValue);
							XmlAttribute offsetAttribute = buttonModifyNode.Attributes["offset"];
							if (offsetAttribute != null)
							{
								offsetAttribute.InnerText = string.Format("{0};{1}", offset.x, offset.y);
                            }
							else
							{
								offsetAttribute = xmlRooms.CreateAttribute("offset");
								offsetAttribute.InnerText = string.Format("{0};{1}", offset.x, offset.y);
								buttonModifyNode.Attributes.Append(offsetAttribute);
							}
						}
					}
				}
			}

			// statistics
			XmlNodeList statistics = buttonNode.SelectNodes ("statistics/statistic");
			foreach (XmlNode stat in statistics)
			{
				string statName = stat.Attributes["name"].InnerText.Trim();
				int statValue = int.Parse(stat.Attributes["value"].InnerText.Trim());
				// Statistics are sent only when the wrapper object exists. Any exception thrown
				// while sending is discarded, so the rest of the click still runs.
				try
				{
					if (EpisodeManager.KongregateWrapperObject != null)
					{
						EpisodeManager.KongregateWrapperObject.GetComponent<KongregateWrapper>().SendStatistic(statName, statValue);
					}
				}
				catch
				{
				    // do nothing
				}

			}

			// evaluate new events
			XmlNodeList eventsNode = buttonNode.SelectNodes ("events/event");
			// Events are applied before the refresh and the room change, so the redraw and the
			// next room see the new flags.
			EvaluateEvents(eventsNode);

			// refresh buttons and background
			XmlNode refreshRoomNode = buttonNode.SelectSingleNode ("refreshRoom");
			if (refreshRoomNode != null)
			{
				DrawActionButtons();
			}

			// change room
			XmlNode changeRoomNode = buttonNode.SelectSingleNode ("changeroom");
			if (changeRoomNode != null)
			{
				string roomName = changeRoomNode.Attributes["roomName"].InnerText.Trim();
				// The room change comes last, after every other action of the button has run.
				EpisodeManager.ChangeRoom(roomName);
			}
		}

		// Cleared on every click, so a global trigger blocks only the click that caused it.
		globalEventExecute = false;
		// A counter action that asked for a reset reloads the XML from the asset, which discards
		// runtime edits, and then restarts the current room after the click's actions.
		if (resetXml) 
		{
			resetXml = false;
			LoadXml();

			// load the room
			StartRoom(EpisodeManager.ActiveRoomName);
		}
	}

	// show zoom box
	private static void EvaluateZoomImageNode(XmlNode zoomImageNode)
	{
		// A missing zoomimage element is ignored; otherwise its text and its resource attribute
		// are passed on.
		if (zoomImageNode != null)
		{
			string resource = zoomImageNode.Attributes["resource"].InnerText.Trim();
			string text = zoomImageNode.InnerText.Trim();
			
			CommonOperations.ShowExaminePictureBox(text, resource);
		}
	}

	// converts relative position to absolute position on the UI system
	private Vector3 RelativeToAbsolutePostion(GameObject button, Vector2 relativePosition)
	{
		Vector3 screenRelativePosition = Vector3.zero;
		
		// The size comes from the button's parent rect, so relative coordinates are fractions of
		// it. For example, x 0.5 on a parent 800 wide gives 400; z stays 0.
		RectTransform screenRect = button.transform.parent.GetComponent<RectTransform>();
		float width = screenRect.rect.width;
		float height = screenRect.rect.height;
		
		screenRelativePosition.x = width * relativePosition.x;
		screenRelativePosition.y = height * relativePosition.y;
		
		return screenRelativePosition;
	}

	// evaluates consideration node
	private static void EvaluateConsiderationNode(XmlNode considerationNode)
	{
		// The multiline regex strips leading spaces, but not tabs, from each line of the text, so
		// indentation in the XML does not reach the box.
		if (considerationNode != null)
		{
			// remove the first tab if any
			CommonOperations.ShowConsiderationsBox(Regex.Replace(considerationNode.InnerText.Trim(), @"(^[ ]*)", string.Empty, RegexOptions.Multiline));
		}
	}

	// evaluates dialogue node
	private static void EvaluateDialogueNode (XmlNode dialogueNode)
	{
		// The music attribute is optional. The dialogue file is assigned before the box is
		// activated, so it is already in place when the box becomes active.
		if (dialogueNode != null)
		{
			// dialog
			if (dialogueNode.Attributes["music"] != null)
			{
				string music = dialogueNode.Attributes["music"].InnerText.Trim();
				AudioClip audioClip = Resources.Load<AudioClip>(music);
				CommonOperations.Instance.StartMusic(audioClip, EpisodeManager.Volume);
			}
			
			EpisodeManager.DialogBox.GetComponent<DialogueManager>().inputXmlFile =  Resources.Load<TextAsset>(dialogueNode.Attributes["name"].InnerText.Trim());
			EpisodeManager.DialogBox.SetActive(true);
		}
	}

	// evaluates the events node
	private static void EvaluateEvents(XmlNodeList events)
	{
		// Each event sets its flag to the parsed value, so events can switch flags off as well as
		// on. An id that is not an Events name makes Enum.Parse throw.
		foreach (XmlNode eventNode in events)
		{
			Events eventId = (Events)Enum.Parse(typeof(Events), eventNode.Attributes["id"].InnerText.Trim());
			EventManager.EventStatusList[(int) eventId] = bool.Parse(eventNode.Attributes["value"].InnerText.Trim());
		}
	}

	// verifies if the specified events are active
	// Eg.: Event1,Event2 -> and condition for all events
	//		Event1+Event2 -> or condition for all events
	private static bool VerifyEvents(XmlAttribute eventsAttribute, bool defaultValue)
	{
		// If the text contains any comma, every separator, '+' included, acts as AND starting from
		// true; otherwise the names are ORed starting from false. For example, 'A,B' holds only
		// when A and B are both set, and 'A+B' holds when either is set. An empty value gives
		// false, while ',' alone gives true.
		if (eventsAttribute != null)
		{
			string eventsValue = eventsAttribute.InnerText.Trim();
			bool containsComma = eventsValue.Contains(",");
			
			string[] activeEvents = eventsAttribute.InnerText.Trim().Split(new string[] { ",", "+" }, StringSplitOptions.RemoveEmptyEntries);
			
			bool activeEventsStatus = containsComma;	// true for comma and, false for or
			foreach (string activeEvent in activeEvents)
			{
				Events eventId = (Events)Enum.Parse(typeof(Events), activeEvent);
				
				if (containsComma)
				{
					activeEventsStatus = activeEventsStatus && EventManager.EventStatusList[(int) eventId];
				}
				else
				{
					activeEventsStatus = activeEventsStatus || EventManager.EventStatusList[(int) eventId];
				}
			}

			return activeEventsStatus;		
		}

		// With no attribute the caller's default is returned: callers pass true for activeif and
		// false for disabledif.
		return defaultValue;
	}

	// set counter value, additional action may be added
	public void SetCounter (int value = 0)
	{
		// Only an exact match with MAX_COUNTER_VALUE fires the action. For example, with reset 0
		// and max 3, the third counting call fires it and the counter goes back to 0.
		if (isCounter) {

			counterValue ++;
			if (counterValue == MAX_COUNTER_VALUE)
			{
				CounterValueReachedAction();
			}
		}
		else
		{
			counterValue = value;
			if (counterValue == MAX_COUNTER_VALUE)
			{
				CounterValueReachedAction();
			}
		}
	}

	// evaluates counter reached action
	private void CounterValueReachedAction()
	{
		// The reset happens before the configured actions run, so those actions see the reset
		// value.
		counterValue = RESET_COUNTER_VALUE;
		
		XmlNode counterConfigNode = activeRoomNode.SelectSingleNode ("counterconfig");
		if (counterConfigNode != null) 
		{
			// evaluate consideration
			XmlNode considerationNode = counterConfigNode.SelectSingleNode ("consideration");
			EvaluateConsiderationNode(considerationNode);
			
			// evaluate dialogue
			XmlNode dialogueNode = counterConfigNode.SelectSingleNode ("dialogue");
			EvaluateDialogueNode (dialogueNode);
			
			// evaluate new events
			XmlNodeList eventsNode = counterConfigNode.SelectNodes ("events/event");
			EvaluateEvents(eventsNode);
			
			// reset the XML Rooms if true
			XmlAttribute resetXmlAttribute = counterConfigNode.Attributes["resetXml"];
			if (resetXmlAttribute != null)
			{
				// resetXml is not acted on here; ButtonOnClickEventMethod handles it after the
				// click's actions finish.
				resetXml = bool.Parse(resetXmlAttribute.InnerText.Trim());
			}
			else
			{
				resetXml = false;
			}
		}
	}

	// global counter setter
	public void SetGlobalCounter (int value = 0)
	{
		// While the global event is inactive, clicks leave the counter unchanged and clear
		// globalEventExecute.
		if (globalEventActive) 
		{			
			// global counter
			if (globalIsCounter)
			{			
				// Uses the same counting rule as SetCounter, checked against the global limits.
				globalCounterValue ++;
				if (globalCounterValue == GLOBAL_MAX_COUNTER_VALUE)
				{
					GlobalCounterValueReachedAction();
				}
			}
			else
			{
				globalCounterValue = value;
				if (globalCounterValue == GLOBAL_MAX_COUNTER_VALUE)
				{
					GlobalCounterValueReachedAction();
				}
			}
		}
		else
		{
			globalEventExecute = false;
		}
	}

	// global event reached action
	private void GlobalCounterValueReachedAction()
	{
		// This flag makes the click that reached the maximum skip its button's actions, so only
		// the global event's save, consideration, dialogue and events run.
		globalEventExecute = true;
		globalCounterValue = GLOBAL_RESET_COUNTER_VALUE;
		
		XmlNode globalEventNode = activeRoomNode.SelectSingleNode ("globalevent");
		if (globalEventNode != null) 
		{
			// global save flag
			XmlNode saveNode = globalEventNode.SelectSingleNode ("savegame");
			if (saveNode != null) 
			{
				EpisodeManager.SaveGameData();
			}

			// evaluate global consideration
			XmlNode considerationNode = globalEventNode.SelectSingleNode ("consideration");
			EvaluateConsiderationNode(considerationNode);
			
			// evaluate global dialogue
			XmlNode dialogueNode = globalEventNode.SelectSingleNode ("dialogue");
			EvaluateDialogueNode (dialogueNode);
			
			// evaluate new global events
			XmlNodeList eventsNode = globalEventNode.SelectNodes ("events/event");
			EvaluateEvents(eventsNode);
		}
	}
}
