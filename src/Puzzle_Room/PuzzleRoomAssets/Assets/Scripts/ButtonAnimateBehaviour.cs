/*
 * Uses iTween to grow its object over half a second when the pointer is on it and to shrink it
 * back to normal size afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAnimateBehaviour : MonoBehaviour 
{
	public Texture2D defaultCursor;
	public Texture2D overButtonCursor;

	public float scaleTo = 1.1f;

	public void ScaleUp()
	{
		Button originButton = GetComponent<Button>();

		// A non-interactable Button never grows, but ScaleDown has no such check, so the object
		// can always return to scale 1; with scaleTo 1.1 it grows by 10 percent.
		if(originButton == null || (originButton != null && originButton.interactable))
		{
			ScaleUp(this.gameObject);
		}
	}

	public void ScaleDown()
	{
		ScaleDown(this.gameObject);
	}

	public void ScaleUp(GameObject target)
	{		
		iTween.ScaleTo(target, new Vector3(scaleTo,scaleTo,1), 0.5f);
	}

	public void ScaleDown(GameObject target)
	{
		iTween.ScaleTo(target, new Vector3(1f,1f,1), 0.5f);
	}
}
