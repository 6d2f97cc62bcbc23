/*
 * Every frame, places its object at a fraction of its parent's rect size so it follows parent
 * resizes: an 800×600 parent and RelativePosition (0.25, -0.5) give local position (200, -300, 0).
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonRelativePositionBehaviour : MonoBehaviour 
{
	public Vector2 RelativePosition { get; set; }
	
	void Update()
	{
		Vector3 newPosition = Vector3.zero;

		RectTransform rectParent = transform.parent.GetComponent<RectTransform>();

		float parentWidth = rectParent.rect.width;
		float parentHeight = rectParent.rect.height;

		newPosition.x = parentWidth * RelativePosition.x;
		newPosition.y = parentHeight * RelativePosition.y;
		
		transform.localPosition = newPosition;
	}
}
