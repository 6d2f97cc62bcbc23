/*
 * Closes a dialog by resetting the scrollbars under RootParentToClose to 1 before deactivating it,
 * because the default child search skips inactive objects.
 */
using UnityEngine;

public class CloseDialogBehaviour : MonoBehaviour 
{
	public GameObject RootParentToClose;

	public void CloseDialog()
	{
		// restore scrollbars of root parent
		CommonOperations.RestoreScrollbars (RootParentToClose);
		
		RootParentToClose.SetActive(false);
	}	
}
