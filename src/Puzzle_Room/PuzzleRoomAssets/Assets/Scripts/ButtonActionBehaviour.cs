/*
 * Small handlers for UI button events: they show or hide objects, open a link in a new browser
 * window through JavaScript, or load a scene by name.
 */
using UnityEngine;
using System.Collections;

public class ButtonActionBehaviour : MonoBehaviour 
{
	public GameObject rootParent;

	public void HideObject(GameObject objectToHide)
	{
		objectToHide.SetActive(false);
	}
	
	public void ShowObject(GameObject objectToShow)
	{
		objectToShow.SetActive(true);
	}

	public void ShowObjectAndHideRoot(GameObject objectToShow)
	{
		objectToShow.SetActive(true);
		
		rootParent.SetActive(false);
	}

	// auxiliary
	IEnumerator HideObjectAfterSeconds(GameObject objectToHide, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		objectToHide.SetActive(false);
	}

	public void OpenUrl(string url)
	{
		// Backslashes are escaped before quotes so the backslash added in front of each quote is
		// not doubled, and a'b becomes a\'b inside the single-quoted literal. A null url passes
		// through unchanged.
		string safeUrl = url == null ? url : url.Replace("\\", "\\\\").Replace("'", "\\'");
		var jslibCode = string.Format("window.open('{0}','_blank')", safeUrl);
		Application.ExternalEval(jslibCode);
	}

	public void LoadScene(string sceneName)
	{
		Application.LoadLevel(sceneName);
	}
}
