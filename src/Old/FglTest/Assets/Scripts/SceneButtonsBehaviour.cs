/*
 * Click handlers for the scene's menu, thinking and examine buttons. Each handler first tries to
 * deselect a selected inventory item, and if one was deselected that click does nothing else. The
 * examine button toggles InventoryManager.ExamineActive and the cursor, and when it turns examine
 * off it gives EventSystem selection to the active room.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SceneButtonsBehaviour : MonoBehaviour 
{
	public void MenuButtonClick()
	{
		// deselect menu item
		if (InventoryManager.DeselectSelectedItem()) 
		{
			return;
		}

		EpisodeManager.MenuBox.SetActive(true);
	}

	public void ThinkingButtonClick()
	{
		// deselect menu item
		if (InventoryManager.DeselectSelectedItem()) 
		{
			return;
		}

		CommonOperations.ShowConsiderationsBox(ToughtsManager.GetThought());
	}

	public void ExamineItemButtonClick()
	{
		if (InventoryManager.DeselectSelectedItem()) 
		{
			return;
		}

		// turn on
		if (!InventoryManager.ExamineActive) 
		{
            Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.ExamineCursor.ToString()), Vector2.zero, CursorMode.Auto);
		}
		// turn off
		else
		{
			Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), Vector2.zero, CursorMode.Auto);
			EpisodeManager.EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(EpisodeManager.ActiveRoom.gameObject);
		}

		InventoryManager.ExamineActive = !InventoryManager.ExamineActive;
	}
}
