using System;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;

/// <summary>
/// Runs the item-on-object interactions described in inputXmlFile.
/// </summary>
public class ObjectInteractionManager : MonoBehaviour
{
	
	public TextAsset inputXmlFile;
	
	private XmlDocument xmlDialogue;
	
	private void OnEnable()
	{
		// The XML is parsed again on every enable.
		xmlDialogue = new XmlDocument();
		xmlDialogue.LoadXml(inputXmlFile.text);
	}
	
	///<summary> Manages the interaction between items (e.g. use key on chest) </summary>
	///<params> the selected item, the item clicked to interact </params>
	public void ItemsInteractions(GameObject itemSelected, GameObject objectToInteract)
	{
		//found the xml node for the item interaction
		StringsEnum selectedItemName = itemSelected.GetComponent<InventoryItemBehaviour>().ItemName;
		// The clicked object, an inventory item included, must carry a CommentaryBehaviour.
		StringsEnum objectToInteractName = objectToInteract.GetComponent<CommentaryBehaviour>().objectName;
		
		bool interactionFound = false;
		
		// Both values are enum names, so they go into the XPath without quoting.
		string xpathExpression = string.Format("item[@name='{0}']/interaction[@name='{1}']", selectedItemName.ToString(), objectToInteractName.ToString());
		XmlNodeList interactionList = xmlDialogue.DocumentElement.SelectNodes(xpathExpression);

		// Every matching interaction whose conditions pass runs, in document order, so more than
		// one can fire.
		foreach(XmlNode interactionNode in interactionList)
		{
			//check if there are some activation thigghh for the interaction
			XmlNode activeIf = interactionNode.SelectSingleNode("activeif");
			bool isActive = false;
			if (activeIf != null)
			{
				// All listed events must be true. An empty list leaves the interaction active, and
				// an unknown name makes Enum.Parse throw.
				string[] actEventsArray = activeIf.InnerText.Trim().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
				isActive = true;
				foreach (string actEventsElement in actEventsArray)
				{
					Events actEvent = (Events) Enum.Parse(typeof(Events), actEventsElement);
					isActive = isActive && EventManager.EventStatusList[(int)actEvent];
				}
			}
			
			//check for disable events
			XmlNode disabledIf = interactionNode.SelectSingleNode("disabledif");
			bool isDisabled = false;
			if (disabledIf != null)
			{
				// Disabled only when all listed events are true. An empty list counts as disabled.
				string[] disEventsArray = disabledIf.InnerText.Trim().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
				isDisabled = true;
				foreach (string disEventsElement in disEventsArray)
				{
					Events disEvent = (Events) Enum.Parse(typeof(Events), disEventsElement);
					isDisabled = isDisabled && EventManager.EventStatusList[(int)disEvent];
				}
			}

			
			//if activeif is not found or it's found and active and if disabledif is not found or it's found and not disabled
			if((activeIf == null || (activeIf != null && isActive)) && (disabledIf == null || (disabledIf != null && !isDisabled)))
			{
				//values found
				interactionFound = true;
				
				//check soundfx
				XmlNode node = interactionNode.SelectSingleNode("soundfx");
				if(node != null)
				{
					EpisodeManager.PlayClip(Resources.Load<AudioClip>(node.Attributes["resource"].InnerText.Trim()));
				}
				
				//check commentary
				node = interactionNode.SelectSingleNode("commentary");
				if(node != null)
				{
					CommonOperations.InsertFormattedText(node.InnerText.Trim());
				}
				
				//check consideration
				node = interactionNode.SelectSingleNode("consideration");
				if(node != null)
				{
					// Multiline mode strips the leading spaces of every line, not only the first.
					CommonOperations.ShowConsiderationsBox(Regex.Replace(node.InnerText.Trim(), "(^[ ]*)", string.Empty, RegexOptions.Multiline));
				}
				
				//check dialogue
				node = interactionNode.SelectSingleNode("dialogue");
				if(node != null)
				{
					//pick up dialogue resource from node name
					EpisodeManager.DialogBox.GetComponent<DialogueManager>().inputXmlFile = Resources.Load<TextAsset>(node.Attributes["name"].InnerText.Trim());
					
					EpisodeManager.DialogBox.SetActive(true);

					//monika's song dialogue
					if(node.Attributes["music"] != null)
					{
						string audioResource = node.Attributes["music"].InnerText.Trim();
						AudioClip clip = Resources.Load<AudioClip>(audioResource);
						CommonOperations.Instance.StartMusic(clip, EpisodeManager.Volume);
					}
				}
				
				//check event status list
				XmlNodeList nodeList = interactionNode.SelectNodes("events/event");
				foreach(XmlNode eventNode in nodeList)
				{
					Events eventNumber = (Events) Enum.Parse(typeof(Events), eventNode.Attributes["id"].InnerText.Trim());
					bool newValue = bool.Parse(eventNode.Attributes["value"].InnerText.Trim());
					
					//assign the event value in the array
					EventManager.EventStatusList[(int)eventNumber] = newValue;
				}
				
				//check for notes
				nodeList = interactionNode.SelectNodes("notes/note");
				foreach(XmlNode noteNode in nodeList)
				{
					StringsEnum noteName = (StringsEnum)Enum.Parse(typeof(StringsEnum), noteNode.Attributes["noteName"].InnerText.Trim());
					int noteNumber = 0;
					if(noteNode.Attributes["noteNumber"] != null)
						noteNumber = int.Parse(noteNode.Attributes["noteNumber"].InnerText.Trim());
					
					//if is add update bloc notes else remove page
					bool isAdd = true;
					if(noteNode.Attributes["isAdd"] != null)
						isAdd = bool.Parse(noteNode.Attributes["isAdd"].InnerText.Trim());
					
					if(isAdd)
						BlocNotesManager.AddNote(noteName, noteNumber);
					else //remove page
						BlocNotesManager.DeletePage(noteName);
				}
				
				//check for inventory items
				nodeList = interactionNode.SelectNodes("items/item");
				foreach(XmlNode itemNode in nodeList)
				{
					StringsEnum itemName = (StringsEnum)Enum.Parse(typeof(StringsEnum), itemNode.Attributes["name"].InnerText.Trim());
					StringsEnum itemDescription = (StringsEnum)Enum.Parse(typeof(StringsEnum), itemNode.Attributes["description"].InnerText.Trim());
					ResourcesEnum itemResource = (ResourcesEnum)Enum.Parse(typeof(ResourcesEnum), itemNode.Attributes["iconResource"].InnerText.Trim());
					Events itemEvent = (Events) Enum.Parse(typeof(Events), itemNode.Attributes["event"].InnerText.Trim());
					bool isAdd = bool.Parse(itemNode.Attributes["isAdd"].InnerText.Trim());

					// The item's event is a once-only guard: the add or remove happens only the
					// first time, then the flag is set.
					if(!EventManager.EventStatusList[(int) itemEvent])
					{
						EventManager.EventStatusList[(int) itemEvent] = true;

							
						if(isAdd)
							InventoryManager.InsertItem(itemName, itemDescription, itemResource);
						else
							InventoryManager.RemoveItem(itemName);
							
						InventoryManager.DeselectSelectedItem();	
					}
				}
				
				//check setcounter
				node = interactionNode.SelectSingleNode("setcounter");
				if(node != null)
				{
					XmlAttribute value = node.Attributes["value"];
					
					if(value !=null)
					{
						// SendMessage with the default options logs an error if nothing in the
						// room handles SetCounter.
						EpisodeManager.ActiveRoom.SendMessage("SetCounter", int.Parse(value.InnerText.Trim()));
					}
					else
						EpisodeManager.ActiveRoom.SendMessage("SetCounter");
				}
				
				//check savegame
				node = interactionNode.SelectSingleNode("savegame");
				if(node != null)
				{
					// Saving comes after events, notes and inventory of this interaction are
					// applied, so they are included.
					EpisodeManager.SaveGameData();
				}

				//check kong statistics
				nodeList = interactionNode.SelectNodes("statistics/statistic");
				foreach(XmlNode statisticNode in nodeList)
				{
					string statisticName = statisticNode.Attributes["name"].InnerText.Trim();
					int statisticValue = int.Parse(statisticNode.Attributes["value"].InnerText.Trim());
					
					//if kongregate wrapper object is null do nothing
					try
					{
						if(EpisodeManager.KongregateWrapperObject != null)
							EpisodeManager.KongregateWrapperObject.GetComponent<KongregateWrapper>().SendStatistic(statisticName, statisticValue);
					}
					catch {}
				}

				// Buttons are redrawn after the event flags change so they reflect the new state.
				EpisodeManager.ActiveRoom.SendMessage("DrawActionButtons");
				
				
				//check change room, this is the last one
				node = interactionNode.SelectSingleNode("changeroom");
				if(node != null)
				{
					EpisodeManager.ChangeRoom(node.Attributes["roomName"].InnerText.Trim());
				}
			}
		}
		
		//if no interaction are found
		if(!interactionFound)
		{
			// Every item used in interactions needs a default node, or SelectSingleNode returns
			// null here.
			xpathExpression = string.Format("item[@name='{0}']/default", selectedItemName.ToString());
			CommonOperations.InsertFormattedText(xmlDialogue.DocumentElement.SelectSingleNode(xpathExpression).InnerText.Trim());
		}
	}

}
