/*
 * Runs a branching dialogue read from an XML asset. StartDialogue assigns the asset and activates
 * the dialogue box, OnEnable parses it and shows step 1, and SetStep renders a step's text, name
 * and portrait, applies its side effects and builds the list of visible choices. Steps and choices
 * are filtered by activeif and disabledif event lists checked against EventManager. Choices are
 * split into pages of at most five buttons, with red < and > buttons for paging, and a clicked
 * choice jumps to another step, changes room, closes the box or loads another scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Text.RegularExpressions;

public class DialogueManager : MonoBehaviour {

    public Image portraitImage;
    public Text nameText;
    public Text dialogueText;
    /// <summary>
    /// Action buttons run a choice's command; NextPage and PreviousPage buttons only move between
    /// pages of choices.
    /// </summary>
    private enum OptionAction { Action, NextPage, PreviousPage };

    public GameObject optionPanel;
    public GameObject optionsButtonPrefab;
    public TextAsset inputXmlFile;

    /// <summary>
    /// Id of the step being shown; reset to 1 on every enable and changed only by a GOTO choice.
    /// </summary>
    int actionId;
    XmlDocument xmlDialogue;

    /// <summary>
    /// Choices left after filtering, in XML order; the paging methods slice this list by index.
    /// </summary>
    List<XmlNode> choicesList;
    int numberPages;
    /// <summary>
    /// 1-based page being shown; it stays within 1..numberPages because &lt; and &gt; buttons are
    /// drawn only when a neighbouring page exists.
    /// </summary>
    int choicesPage;
    int maxChoicesInPage;
    /// <summary>
    /// A page holds up to five choices; with one navigation button that leaves four, with both it
    /// leaves three.
    /// </summary>
    int maxChoicesWithUpOrDown;
    int maxChoicesWithUpAndDown;

    /// <summary>
    /// Unity runs this each time the box goes from inactive to active, so every activation restarts
    /// at step 1 with a fresh parse of inputXmlFile.
    /// </summary>
    void OnEnable() {
        actionId = 1;
        xmlDialogue = new XmlDocument();
        maxChoicesInPage = 5;
        maxChoicesWithUpOrDown = maxChoicesInPage - 1;
        maxChoicesWithUpAndDown = maxChoicesInPage - 2;
        xmlDialogue.LoadXml(inputXmlFile.text);
        SetStep();
    }

    void SetStep() {
        // CHECK game conditions of step
        choicesList = new List<XmlNode>();
        choicesPage = 1; // Resets page to the first when goto
        // Every step element directly under the root with a matching id is visited. If more than
        // one passes its conditions, later ones overwrite the text, name and portrait, while their
        // choices go into the same list and all their effects run.
        string xPath = string.Format("step[@id='{0}']", actionId.ToString());
        XmlNodeList stepList = xmlDialogue.DocumentElement.SelectNodes(xPath);
        foreach (XmlNode step in stepList) {
            // Check activeif. NOTE: If there is no activeif, shows the message
            XmlNode activeIfGameNode = step.SelectSingleNode("activeif");
            bool activeIf = false;
            if (activeIfGameNode != null) {
                // activeif holds comma-separated Events names and passes only when all of them are
                // true; an empty list leaves it true, and an unknown name makes Enum.Parse throw.
                string[] events = activeIfGameNode.InnerText.Trim().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                activeIf = true;
                foreach (string eventId in events) {
                    Events eventConstant = (Events)System.Enum.Parse(typeof(Events), eventId);
                    activeIf = activeIf && EventManager.EventStatusList[(int)eventConstant];
                }
            }

            // Check disabledif. NOTE: If there is no disabledif, never disables the message
            XmlNode disabledIfGameNode = step.SelectSingleNode("disabledif");
            bool disabledIf = false;
            if (disabledIfGameNode != null) {
                // disabledif also needs all of its events true, and only then hides the step; with
                // X,Y where only X is true, the step still shows.
                string[] events = disabledIfGameNode.InnerText.Trim().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                disabledIf = true;
                foreach (string eventId in events) {
                    Events eventConstant = (Events)System.Enum.Parse(typeof(Events), eventId);
                    disabledIf = disabledIf && EventManager.EventStatusList[(int)eventConstant];
                }
            }

            if (activeIfGameNode == null || (activeIfGameNode != null && activeIf)) {
                if (disabledIfGameNode == null || (disabledIfGameNode != null && !disabledIf)) {
                    // Step is valid
                    dialogueText.text = string.Format("\n{0}", Regex.Replace(step.SelectSingleNode("text").InnerText.Trim(), @"(^[ ]*)", string.Empty, RegexOptions.Multiline));
                    XmlNode stepChildNode = step.SelectSingleNode("name");
                    // Game opted not to show a text. Hides background
                    if (stepChildNode != null) {
                        nameText.text = stepChildNode.InnerText.Trim();
                        nameText.transform.parent.gameObject.SetActive(true);
                    } else {
                        nameText.transform.parent.gameObject.SetActive(false);
                    }
                    // Game opted not to show a portrait. Hides background
                    stepChildNode = step.SelectSingleNode("portrait");
                    if (stepChildNode != null) {
                        // Resources.Load takes a path relative to a Resources folder and returns
                        // null when nothing matches, which leaves the image without a sprite.
                        portraitImage.sprite = Resources.Load<Sprite>(stepChildNode.InnerText.Trim());
                        portraitImage.transform.parent.gameObject.SetActive(true);
                    } else {
                        portraitImage.transform.parent.gameObject.SetActive(false);
                    }

                    // choices
                    XmlNodeList optionChoices = step.SelectNodes("options/choice");
                    // Choices use the same activeif and disabledif rules as steps.
                    foreach (XmlNode choice in optionChoices) {
                        // choice activeif
                        XmlNode activeChildChoice = choice.SelectSingleNode("activeif");
                        bool activeIfChoice = false;
                        if (activeChildChoice != null) {
                            string[] events = activeChildChoice.InnerText.Trim().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            activeIfChoice = true;
                            foreach (string eventId in events) {
                                Events eventConstant = (Events)System.Enum.Parse(typeof(Events), eventId);
                                activeIfChoice = activeIfChoice && EventManager.EventStatusList[(int)eventConstant];
                            }
                        }

                        XmlNode disabledChildChoice = choice.SelectSingleNode("disabledif");
                        bool disabledIfChoice = false;
                        if (disabledChildChoice != null) {
                            string[] events = disabledChildChoice.InnerText.Trim().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            disabledIfChoice = true;
                            foreach (string eventId in events) {
                                Events eventConstant = (Events)System.Enum.Parse(typeof(Events), eventId);
                                disabledIfChoice = disabledIfChoice && EventManager.EventStatusList[(int)eventConstant];
                            }
                        }
                        
                        if (activeChildChoice == null || (activeChildChoice != null && activeIfChoice)) {
                            if (disabledChildChoice == null || (disabledChildChoice != null && !disabledIfChoice)) {
                                choicesList.Add(choice);
                            }
                        }
                    }

                    // Pages are recomputed and buttons redrawn after each valid step, using the
                    // choices gathered so far.
                    CalculatePages();
                    ShowChoices();

                    // Use soundfx only if a resource is defined
                    stepChildNode = step.SelectSingleNode("soundfx");
                    if (stepChildNode != null) {
                        // The resource attribute is required; without it Attributes["resource"] is
                        // null and the call throws.
                        EpisodeManager.PlayClip(Resources.Load<AudioClip>(stepChildNode.Attributes["resource"].InnerText.Trim()));
                    }
                    // Use startmusic only if a resource is defined
                    stepChildNode = step.SelectSingleNode("startmusic");
                    if (stepChildNode != null) {
                        CommonOperations.Instance.StartMusic(Resources.Load<AudioClip>(stepChildNode.Attributes["resource"].InnerText.Trim()), EpisodeManager.Volume);
                    }

                    XmlNodeList eventList = step.SelectNodes("events/event");
                    foreach (XmlNode eventGameNode in eventList) {
                        // Sets each listed event to its value attribute; bool.Parse accepts true
                        // or false in any letter case and throws on anything else.
                        Events eventConstant = (Events)System.Enum.Parse(typeof(Events), eventGameNode.Attributes["id"].InnerText.Trim());
                        EventManager.EventStatusList[(int)eventConstant] = bool.Parse(eventGameNode.Attributes["value"].InnerText.Trim());
                    }

                    XmlNodeList itemList = step.SelectNodes("items/item");
                    foreach (XmlNode itemGameNode in itemList) {
                        StringsEnum itemName = (StringsEnum)System.Enum.Parse(typeof(StringsEnum), itemGameNode.Attributes["name"].InnerText.Trim());
                        StringsEnum itemDescription = (StringsEnum)System.Enum.Parse(typeof(StringsEnum), itemGameNode.Attributes["description"].InnerText.Trim());
                        ResourcesEnum iconResource = (ResourcesEnum)System.Enum.Parse(typeof(ResourcesEnum), itemGameNode.Attributes["iconResource"].InnerText.Trim());
                        // The item's event acts as a once-only guard: the add or remove runs only
                        // while that event is false and then sets it true, so revisiting the step
                        // does not insert the item twice.
                        Events eventConstant = (Events)System.Enum.Parse(typeof(Events), itemGameNode.Attributes["event"].InnerText.Trim());
                        bool isAdd = bool.Parse(itemGameNode.Attributes["isAdd"].InnerText.Trim());

                        if (!EventManager.EventStatusList[(int)eventConstant]) {
                            EventManager.EventStatusList[(int)eventConstant] = true;
                            if(isAdd) {
                                InventoryManager.InsertItem(itemName, itemDescription, iconResource);
                            } else {
                                InventoryManager.RemoveItem(itemName);
                            }
                        }
                    }

                    XmlNodeList noteList = step.SelectNodes("notes/note");
                    foreach(XmlNode noteGameNode in noteList) {
                        StringsEnum noteName = (StringsEnum)System.Enum.Parse(typeof(StringsEnum), noteGameNode.Attributes["noteName"].InnerText.Trim());
                        // noteNumber stays 0 when the attribute is missing.
                        int noteNumber = 0;
                        // Daphne notes hasn't noteNumber
                        if(noteGameNode.Attributes["noteNumber"] != null) {
                            noteNumber = int.Parse(noteGameNode.Attributes["noteNumber"].InnerText.Trim());
                        }
                        // By default are added
                        bool isAdd = true;
                        if(noteGameNode.Attributes["isAdd"] != null) {
                            isAdd = bool.Parse(noteGameNode.Attributes["isAdd"].InnerText.Trim());
                        }

                        // A removal calls DeletePage with the note name only, so noteNumber has no
                        // effect on it.
                        if(isAdd) {
                            BlocNotesManager.AddNote(noteName, noteNumber);
                        } else {
                            BlocNotesManager.DeletePage(noteName);
                        }
					}

					stepChildNode = step.SelectSingleNode("refreshRoom");
					if(stepChildNode != null) {
						// SendMessage calls DrawActionButtons on the components of the active room
						// object that define it.
						EpisodeManager.ActiveRoom.SendMessage("DrawActionButtons");
					}

					stepChildNode = step.SelectSingleNode("setcounter");
					if(stepChildNode != null) {
						XmlAttribute valueAttribute = stepChildNode.Attributes["value"];
						// Drop var value to reset the current trigger counter
						if(valueAttribute != null) {
							EpisodeManager.ActiveRoom.SendMessage("SetCounter", int.Parse(valueAttribute.InnerText.Trim()));
						} else {
							// This overload passes no argument, so the room's SetCounter runs
							// without a value; RequireReceiver makes Unity log an error if no
							// component handles it.
							EpisodeManager.ActiveRoom.SendMessage("SetCounter", SendMessageOptions.RequireReceiver);
						}

					}

					// Save progress when defined
					stepChildNode = step.SelectSingleNode("savegame");
					if(stepChildNode != null) {
						// The save runs after this step's events, items and notes have been
						// applied above, so it includes them.
						EpisodeManager.SaveGameData();
					}

					XmlNodeList statisticList = step.SelectNodes("statistics/statistic");
					foreach(XmlNode statisticGameNode in statisticList) {
						string statisticName = statisticGameNode.Attributes["name"].InnerText.Trim();
						// name and value are read outside the try, so a missing attribute or a
						// non-numeric value still throws; only failures in the wrapper lookup or
						// SendStatistic are ignored.
						int statisticValue = int.Parse(statisticGameNode.Attributes["value"].InnerText.Trim());
						try {
							if(EpisodeManager.KongregateWrapperObject != null) {
								EpisodeManager.KongregateWrapperObject.GetComponent<KongregateWrapper>().SendStatistic(statisticName, statisticValue);
							}
						} catch {
						}
					}
				}
			}
        }
    }

    /// <summary>
    /// Up to 5 choices gives 1 page, and 6 to 8 gives 2 pages. Beyond 8, the first and last pages
    /// count 4 each and the remainder is split into pages of 3, rounded up: for 12 choices, rest =
    /// 12 - 8 = 4 and ceil(4/3) = 2, so there are 4 pages. Zero choices gives 1 page.
    /// </summary>
    void CalculatePages() {
        if (choicesList.Count <= maxChoicesInPage) {
            numberPages = 1;
        } else if (choicesList.Count <= maxChoicesWithUpOrDown * 2) {
            numberPages = 2;
        } else {
            int rest = choicesList.Count - (maxChoicesWithUpOrDown * 2);
            int numberPagesInRange;
            if (rest % maxChoicesWithUpAndDown != 0) {
                numberPagesInRange = (rest / maxChoicesWithUpAndDown) + 1;
            } else {
                numberPagesInRange = rest / maxChoicesWithUpAndDown;
            }
            numberPages = 2 + numberPagesInRange;
        }
    }

    void ShowChoices() {
        ClearOptions(optionPanel);
        // Show options
        if (numberPages == 1) {
            InsertChoices(choicesList);
        } else if (numberPages == 2) {
            InsertFirstAndLastPage();
        } else if (choicesPage == 1) {
            InsertFirstPage();
        } else if (choicesPage == numberPages) {
            InsertLastPage();
        } else {
            InsertPreviousPageChoice();
            // Middle pages hold 3 choices and start after the first page's 4; with 12 choices,
            // page 2 starts at index 4 and page 3 at index 7.
            int index = maxChoicesWithUpOrDown + (choicesPage - 2) * maxChoicesWithUpAndDown;
            int range = Math.Min(maxChoicesWithUpAndDown, choicesList.Count - index);
            InsertChoices(choicesList.GetRange(index, range));
            InsertNextPageChoice();
        }
    }

    void InsertLastPage() {
        InsertPreviousPageChoice();
        // Starts after the first page and numberPages - 2 middle pages; with 12 choices that is 4
        // + 2*3 = 10, showing 2 choices. By CalculatePages, the last page always gets between 2
        // and 4 choices.
        int index = maxChoicesWithUpOrDown + (numberPages - 2) * maxChoicesWithUpAndDown;
        int range = Math.Min(maxChoicesWithUpOrDown, choicesList.Count - index);
        InsertChoices(choicesList.GetRange(index, range));
    }

    void InsertFirstPage() {
        // Taking exactly 4 stays in range because this path runs only when there are more than 8
        // choices.
        InsertChoices(choicesList.GetRange(0, maxChoicesWithUpOrDown));
        InsertNextPageChoice();
    }

    void InsertFirstAndLastPage() {
        // Page 1 shows choices 0 to 3 and then >, and page 2 shows < and then choices from index
        // 4; with 7 choices, page 2 shows 3.
        if (choicesPage == numberPages) {
            InsertPreviousPageChoice();
        }
        int index = (choicesPage - 1) * maxChoicesWithUpOrDown;
        int range = Math.Min(maxChoicesWithUpOrDown, choicesList.Count - index);
        InsertChoices(choicesList.GetRange(index, range));
        if (choicesPage == 1) {
            InsertNextPageChoice();
        }
    }

    void InsertPreviousPageChoice() {
        InsertOption("<", string.Empty, OptionAction.PreviousPage);
    }

    void InsertNextPageChoice() {
        InsertOption(">", string.Empty, OptionAction.NextPage);
    }

    /// <summary>
    /// The parameter hides the field of the same name so callers can pass a slice. Each choice
    /// needs text and action children; goto is optional and becomes an empty gotoId when absent.
    /// </summary>
    void InsertChoices(List<XmlNode> choicesList) {
        foreach (XmlNode choice in choicesList) {
            XmlNode childNode = choice.SelectSingleNode("goto");
            if (childNode != null) {
                InsertOption(choice.SelectSingleNode("text").InnerText.Trim(), choice.SelectSingleNode("action").InnerText.Trim(), childNode.InnerText.Trim(), OptionAction.Action);
            } else {
                InsertOption(choice.SelectSingleNode("text").InnerText.Trim(), choice.SelectSingleNode("action").InnerText.Trim(), OptionAction.Action);
            }
        }
    }

    /// <summary>
    /// Unknown commands do nothing and leave the box open. GOTO_ROOM passes gotoId as a room name,
    /// and EXIT as a scene build index; GOTO and EXIT throw FormatException if gotoId is empty or
    /// not a number.
    /// </summary>
    public void ButtonNextActionEventMethod(string actionCommand, string gotoId) {
        switch (actionCommand) {
            case "GOTO":
                actionId = int.Parse(gotoId);
                SetStep();
                break;
            case "GOTO_ROOM":
                CloseDialogue();
                EpisodeManager.ChangeRoom(gotoId);
                break;
            case "CLOSE":
                CloseDialogue();
                break;
            case "EXIT":
                CloseDialogue();
                CommonOperations.Instance.StopMusic();
                Application.LoadLevel(int.Parse(gotoId));
                break;
            default:
                break;
        }
    }

    public void ButtonNextPageEventMethod() {
        choicesPage++;
        ShowChoices();
    }

    public void ButtonPreviousPageEventMethod() {
        choicesPage--;
        ShowChoices();
    }

    void CloseDialogue() {
        CommonOperations.RestoreScrollbars(this.gameObject);
		EpisodeManager.ActiveRoom.SendMessage("DrawActionButtons");
		this.gameObject.SetActive(false);
    }

    void InsertOption(string buttonText, string actionCommand, OptionAction action) {
        InsertOption(buttonText, actionCommand, string.Empty, action);
    }

    void InsertOption(string buttonText, string actionCommand, string gotoId, OptionAction action) {
        // Each option is a new prefab instance, which needs a Button and a Text among its
        // children; ClearOptions destroys them before the next redraw.
        GameObject newButton = Instantiate(optionsButtonPrefab) as GameObject;
        Button buttonObject = newButton.GetComponent<Button>();
        Text textObject = newButton.GetComponentInChildren<Text>();
        textObject.text = buttonText;

        if (action == OptionAction.NextPage || action == OptionAction.PreviousPage) {
            textObject.color = Color.red;
        }

        // Passing false for worldPositionStays keeps the prefab's local layout values under the
        // panel rather than its world position.
        newButton.transform.SetParent(optionPanel.transform, false);

        // Add listeners
        if (action == OptionAction.Action) {
            // The lambda captures this call's actionCommand and gotoId, so each button keeps its
            // own command.
            buttonObject.onClick.AddListener(() => { ButtonNextActionEventMethod(actionCommand, gotoId); });
        }
        if (action == OptionAction.NextPage) {
            buttonObject.onClick.AddListener(() => { ButtonNextPageEventMethod(); });
        }
        if (action == OptionAction.PreviousPage) {
            buttonObject.onClick.AddListener(() => { ButtonPreviousPageEventMethod(); });
        }
    }

    void ClearOptions(GameObject optionsContainer) {
        // Without includeInactive, GetComponentsInChildren finds only active buttons; Destroy
        // removes them at the end of the frame, not at once.
        Button[] buttons = optionsContainer.GetComponentsInChildren<Button>();
        foreach (Button button in buttons) {
            Destroy(button.gameObject);
        }
    }

    public static void StartDialogue(string dialogueName) {
        // The TextAsset is assigned before activation because OnEnable reads it. The name must
        // resolve under a Resources folder, and if the box is already active, SetActive(true) does
        // not run OnEnable again.
        EpisodeManager.DialogBox.GetComponent<DialogueManager>().inputXmlFile = Resources.Load<TextAsset>(dialogueName);
        EpisodeManager.DialogBox.SetActive(true);
    }
}
