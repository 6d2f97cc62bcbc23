using UnityEngine;
using UnityEngine.UI;

public class CommentaryBehaviour : MonoBehaviour 
{
	/// Component's attributes
	public Text commentaryText;
	
	// info text id
	public StringsEnum objectName;
	
	// auxiliar field to set the text to show when over object
	public StringsEnum defaultText;
	
	/// <summary>
	/// Text shown on hover. ClearCommentary falls back to defaultText.
	/// </summary>
	public StringsEnum textToShow;
	
	// Commom operations need to complete the behaviours
	public void ShowCommentary()
	{
		// Output is a newline, a tab, then the localized string.
		commentaryText.text = string.Format("{0}\t{1}", System.Environment.NewLine, StringsManager.GetStringValue(textToShow));		
	}
	
	public void ClearCommentary()
	{
		commentaryText.text = string.Format("{0}\t{1}", System.Environment.NewLine, StringsManager.GetStringValue(defaultText));
	}
}
