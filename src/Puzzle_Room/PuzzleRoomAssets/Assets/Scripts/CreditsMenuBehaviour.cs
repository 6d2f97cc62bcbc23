/*
 * Each time the menu is enabled, fills the credits text, replacing every "@version" with the
 * version field, and sets the scrollbar to 1; the first Update sets the scrollbar once more.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CreditsMenuBehaviour : MonoBehaviour 
{
	public Text textContainer;
	public Scrollbar scrollbar;
	public string version = "1.0.0";

	/// <summary>
	/// Never reset, so only the first enable gets the extra correction in Update.
	/// </summary>
	private bool firstUpdate = true;
	
	void Update()
	{
		// fix scrollbar since its value is not 1 at start
		if(firstUpdate)
		{
			firstUpdate = false;
			scrollbar.value = 1;
		}
	}
	
	void OnEnable() 
	{ 
		scrollbar.value = 1;
		
		textContainer.text = string.Format("\n{0}\n", StringsManager.GetStringValue(StringsEnum.creditsText)).Replace("@version", version);
	}
}
