/*
 * Holds the inventory as a static list of button GameObjects built in EpisodeManager's inventory
 * container, along with the selected item and whether examine mode is on. Initialize must run
 * first, because it creates the list that every other method reads. Clicking a room action button
 * while an item is selected passes both to EpisodeManager.ItemsInteractions, then resets the
 * selection and the cursor. When the room changes, ChangeContainerRoom re-parents every item and
 * rebinds its commentary text.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public static class InventoryManager {
	public static List<GameObject> InventoryItems { get; set; }
	
	//Selection
	public static GameObject Selected { get; set; }
	
	//Examine
	public static bool ExamineActive { get; set; }
	
	/// <summary>
	/// The item name serves as the button text, the hover commentary and the stored item name, and
	/// the active room's commentary text is used.
	/// </summary>
	public static void InsertItem(StringsEnum itemName, StringsEnum itemDescription, ResourcesEnum resourceEnum) {
		InsertItem(
			EpisodeManager.InventoryContainer, 
			CommonOperations.ButtonShowCommentaryEventMethod,
			CommonOperations.ButtonItemOnClickEventMethod,
			itemName, 
			itemName, 
			EpisodeManager.ActiveRoomCommentaryText, 
			EpisodeManager.InventoryItemPrefab, 
			resourceEnum, 
			itemName,
			itemDescription
		);
	}
		
	/// <summary>
	/// The new button is appended, so the following steps reach it through the last index. The
	/// prefab needs Image and InventoryItemBehaviour components, and a Sprite resource named after
	/// resourceEnum must exist.
	/// </summary>
	private static void InsertItem(
		GameObject inventoryContainer,
		PointerEnterEventDelegate pointerEnterDelegate,
		OnClickEventDelegate onClickDelegate,
		StringsEnum buttonText, 
		StringsEnum buttonCommentary, 
		Text CommentaryText, 
		GameObject buttonPrefab, 
		ResourcesEnum resourceEnum,
		StringsEnum itemName,
		StringsEnum itemDescription
		) {
		//Se meten dentro del inventario
		InventoryItems.Add(CommonOperations.InsertButton(inventoryContainer, pointerEnterDelegate, onClickDelegate, buttonText, buttonCommentary, CommentaryText, buttonPrefab));

		//Se les carga la imagen correspondiente
		InventoryItems[InventoryItems.Count - 1].GetComponent<Image>().sprite = Resources.Load<Sprite>(resourceEnum.ToString());
		
		//Y se les asigna el nombre del objeto
		InventoryItems[InventoryItems.Count - 1].GetComponent<InventoryItemBehaviour>().ItemName = itemName;
		
		//y al descripcion
		InventoryItems[InventoryItems.Count - 1].GetComponent<InventoryItemBehaviour>().ItemDescription = itemDescription;
	}
	
	public static void RemoveItem(StringsEnum nameItem) {
		foreach(GameObject item  in InventoryItems) {
			if (item.GetComponent<InventoryItemBehaviour>().ItemName == nameItem) {
				InventoryItems.Remove(item);
				
				//remove from scene
				MonoBehaviour.Destroy(item);
				// Leaving the loop right after Remove is required, because continuing a foreach
				// over a modified List throws. Only the first match is removed.
				break;
			}
		}
	}	
	
	public static GameObject SelectItem(StringsEnum nameItem) {
		foreach(GameObject item  in InventoryItems) {
			if (item.GetComponent<InventoryItemBehaviour>().ItemName == nameItem) {
				return item;
			}
		}	
		
		// Null when no item has that name.
		return null;
	}
	
	public static void RemoveItem(GameObject item) {
		// The list entry goes now, while Unity destroys the object at the end of the frame.
		InventoryItems.Remove(item);
		
		//remove from scene
		MonoBehaviour.Destroy(item);
	}
	
	/// <summary>
	/// Returns true when a selected item was applied to the button, so the caller can treat the
	/// click as handled.
	/// </summary>
	public static bool RoomActionButtonsSelectedItemInteraction(GameObject button) {
		if (Selected != null) {
			EpisodeManager.Instance.ItemsInteractions(Selected, button);
			
			DeselectSelectedItem();
			return true;
		}
		return false;
	}
	
	public static bool DeselectSelectedItem() {
		if (Selected != null) {		
			// Moves UI focus back to the active room and restores the default cursor with its
			// hotspot at the top-left.
			EpisodeManager.EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(EpisodeManager.ActiveRoom.gameObject);
			Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), new Vector2(0,0), CursorMode.Auto);
			Selected = null;
			
			return true;
		}		
		
		return false;
	}
	
	public static bool DeselectExamineButton() {
		if (ExamineActive) {
			// Same reset as DeselectSelectedItem, but for examine mode.
			EpisodeManager.EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(EpisodeManager.ActiveRoom.gameObject);
			Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), new Vector2(0,0), CursorMode.Auto);
			ExamineActive = false;
			
			return true;
		}	
		
		return false;
	}
	
	public static void Initialize() {
		InventoryItems = new List<GameObject>();
		Selected = null;
		ExamineActive = false;
		// The list is empty at this point, so this call only clears the container.
		ChangeContainerRoom(EpisodeManager.ActiveRoom.transform, EpisodeManager.ActiveRoomCommentaryText);
	}
	
	public static void ChangeContainerRoom(Transform newRoom, Text newCommentary) {
		CommonOperations.ClearButtons(EpisodeManager.InventoryContainer);
		
		//Re-insertar todos los items de nuevo dentro del contenedor del inventario
		foreach(GameObject item in InventoryItems) {
			// Passing false keeps the item's local layout values instead of preserving its world
			// position.
			item.transform.SetParent(EpisodeManager.InventoryContainer.transform, false);
			//Reinsertar los eventos que hayan podido variar, ya que se refieren a objetos de la room anterior.
			//Por ejemplo, el CommentaryBehaviour apunta al commentary de la room anterior, hay que ligarlo a la nueva room.			
			item.GetComponent<CommentaryBehaviour>().commentaryText = newCommentary;
		}
	} 
	
	public static void RefreshInventory() {
		// Rebinds every item to the current room's commentary text.
		ChangeContainerRoom(EpisodeManager.ActiveRoom.transform, EpisodeManager.ActiveRoomCommentaryText);
	}
}
