/*
 * When the E key is released, calls the examine button's item-examine click handler.
 */
using UnityEngine;

public class HotkeyBehaviour : MonoBehaviour
{

	public GameObject examineButton;

    private void Update()
    {
    	//E examine
		if(Input.GetKeyUp(KeyCode.E))
			examineButton.GetComponent<SceneButtonsBehaviour>().ExamineItemButtonClick();
     }
}
