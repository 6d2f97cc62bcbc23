using UnityEngine;

public class InventoryItemBehaviour : MonoBehaviour
{
	
	public StringsEnum ItemName { get; set;}
	public StringsEnum ItemDescription { get; set; }
	
	///<summary> Manage the item's click operation </summary>
	public void OnClick()
	{
	
		///<summary> Operations </summary>
		///1 - If examine is active examine the item
		///2 - If there is no item selected, selects this item
		///3 - If another item has been already been selected, reset the selection
		///4 - If the clicked item is other that the previously selected, try to interact
		if(InventoryManager.ExamineActive)
		{
			// In examine mode the click only examines: the selection and cursor are reset first.
			InventoryManager.DeselectSelectedItem();

			Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), new Vector2(0, 0), CursorMode.Auto);
			InventoryManager.ExamineActive = false;

			// This item shows a picture instead of text.
			if(gameObject.GetComponent<InventoryItemBehaviour>().ItemName == StringsEnum.DaphnePicture)
				CommonOperations.ShowExaminePictureBox(ItemDescription, ResourcesEnum.Daphne.ToString());
			else
				CommonOperations.ShowConsiderationsBox(StringsManager.GetStringValue(ItemDescription));
		}
		else if(InventoryManager.Selected == null || InventoryManager.Selected.Equals(gameObject))
		{
			if(InventoryManager.Selected == null)
			{
				//if selected object is bloc notes, open the bloc note
				if(gameObject.GetComponent<InventoryItemBehaviour>().ItemName == StringsEnum.BlocNotes)
				{
					EpisodeManager.BlocNotes.SetActive(true);
					
					BlocNotesManager.RestoreBlocNotesIcon();
				}
				else
				{
					InventoryManager.Selected = gameObject;
					Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.ObjectSelectedCursor.ToString()), new Vector2(32, 32), CursorMode.Auto);
				}
			}
			else //if the same item has been selected
			{
				// A second click on the selected item deselects it.
				InventoryManager.DeselectSelectedItem();
			}
		}
		else //if the selected item is not equal and selected is not null, the user want interact with objects
		{
			// The selected item is reselected so it stays highlighted while this item is the
			// interaction target.
			UnityEngine.UI.Button selected = InventoryManager.Selected.GetComponent<UnityEngine.UI.Button>();
			selected.Select();
			
			EpisodeManager.Instance.ItemsInteractions(InventoryManager.Selected, gameObject);
		}
	}
	

		
}
