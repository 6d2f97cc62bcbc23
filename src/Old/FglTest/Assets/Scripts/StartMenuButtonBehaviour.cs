/*
 * Handlers for start-menu buttons: label text, new, continue and save game, the options popup,
 * returning to scene 0, opening a link, cursor changes and hover scaling. New and Continue load
 * scene 1 only when IsHacked returns false, which depends on the page URL containing an entry of
 * EpisodeManager.AntiHackUrls. Otherwise they show one of two messages, chosen by
 * EpisodeManager.FglAntiHackMessage.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMenuButtonBehaviour : MonoBehaviour {

	public GameObject popupMenu;
	public StringsEnum buttonText;
	public Text buttonTextContainer;

	// Use this for initialization
	void Start () 
	{
		if (buttonTextContainer != null)
		{
			buttonTextContainer.text = StringsManager.GetStringValue(buttonText);
		}
	}

	// start a new game
	public void NewGameClick()
	{
		if (!IsHacked())
		{
			// A new game clears any load flag and load error left from an earlier attempt before
			// the scene loads.
			EpisodeManager.LoadGame = false;
			EpisodeManager.LoadGameError = false;
			EpisodeManager.LoadGameErrorMessage = string.Empty;
			CommonOperations.Instance.StopMusic();
			Application.LoadLevel(1);
		}
		else
		{
			if (EpisodeManager.FglAntiHackMessage)
			{
				CommonOperations.ShowConsiderationsBox(StringsEnum.AntiHackMessageFgl);
			}
			else
			{
				CommonOperations.ShowConsiderationsBox(StringsEnum.AntiHackMessage);
			}
		}
	}

	// continue a game
	public void ContinueGameClick()
	{
		if (!IsHacked())
		{
			CommonOperations.Instance.StopMusic();
			EpisodeManager.LoadGame = true;
			Application.LoadLevel(1);
		}
		else
		{
			if (EpisodeManager.FglAntiHackMessage)
			{
				CommonOperations.ShowConsiderationsBox(StringsEnum.AntiHackMessageFgl);
			}
			else
			{
				CommonOperations.ShowConsiderationsBox(StringsEnum.AntiHackMessage);
			}
		}
	}

	// save a game
	public void SaveGameClick()
	{
		EpisodeManager.SaveGameData();
	}

	// options
	public void OptionsCreditsClick()
	{
		popupMenu.SetActive(true);
	}

	// back to the main menu
	public void BackToMainClick()
	{
		CommonOperations.Instance.StopMusic();
		Application.LoadLevel(0);
	}

	// open the url in a new page
	public void OpenUrlNewPage (string url)
	{
		// Backslashes are escaped before quotes so the added quote escapes are not doubled; for
		// example, a'b becomes a\'b inside the single-quoted JavaScript string. A null URL becomes
		// an empty string.
		string safeUrl = url == null ? string.Empty : url.Replace("\\", "\\\\").Replace("'", "\\'");
		string javascript = string.Format ("window.open('{0}','_blank')", safeUrl);
		Application.ExternalEval (javascript);
	}

	// change to cursor to active
	public void ChangeCursor (string resource)
	{
		Vector2 hotSpot;
		if (resource == ResourcesEnum.ObjectSelectedCursor.ToString())
		{
			// Only the ObjectSelectedCursor resource gets the (0.5, 0.5) hotspot; every other
			// cursor uses (0, 0).
			hotSpot = new Vector2(0.5f, 0.5f);
		}
		else
		{
			hotSpot = new Vector2(0f, 0f);
		}
		
		Cursor.SetCursor(Resources.Load<Texture2D>(resource), hotSpot, CursorMode.Auto);
	}
	
	// mouse enter the button, enlarge 1.2 versus 1 original size
	public void OnEnterScaleUp (GameObject target)
	{
		iTween.ScaleTo(target, new Vector3(1.2f, 1.2f, 1f) , 0.5f);
	}
	
	// mouse exits the button, resize to original size 1
	public void OnExitScaleDown (GameObject target)
	{
		iTween.ScaleTo(target, new Vector3(1f, 1f, 1f) , 0.5f);
	}

	// fgl anti-hack
	public bool IsHacked ()
	{
		// Stays false when the check is off or the URL list is empty. Otherwise it ends true only
		// if no entry is found in the page URL, since the first match sets it to false and stops
		// the loop.
		bool isHacked = false;
		
		if (EpisodeManager.AntiHackActive)
		{
			foreach (string antiHackUrl in EpisodeManager.AntiHackUrls)
			{
				if (Application.absoluteURL.Contains(antiHackUrl))
				{
					isHacked = false;
					break;
				}
				else
				{
					isHacked = true;
				}
				}
		}
		
		return isHacked;
	}
}
