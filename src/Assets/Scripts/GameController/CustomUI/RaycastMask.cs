/*
 * Lets a UI Image accept raycasts only where its sprite's pixel is not fully transparent. The
 * raycaster calls IsRaycastLocationValid for each hit. The screen point is turned into a point in
 * the rect, then mapped to a texel inside the sprite's texture region, and that texel's alpha
 * decides the result. Sliced images map their borders one to one and stretch only the middle.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter {
	private Image _image;
	private Sprite _sprite;
	
    // Use this for initialization
    private void Start() {
		this._image = GetComponent<Image>();		
    }

	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
		_sprite = _image.sprite;
		RectTransform _rectTransform = (RectTransform)this.transform;
		Vector2 _localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, sp, eventCamera, out _localPoint);
		// Shifts the pivot-relative point so that (0,0) is the rect's bottom-left corner. For
		// example, width 100, pivot 0.5 and local x -50 give 0. The result is in rect units, not
		// 0..1.
		Vector2 normalizedPosition = new Vector2(_localPoint.x + _rectTransform.pivot.x * _rectTransform.rect.width, _localPoint.y + _rectTransform.pivot.y * _rectTransform.rect.height);
		Rect spriteRect = _sprite.textureRect;
		Rect rect = _rectTransform.rect;
		int calculatedX = 0;
		int calculatedY = 0; 
		
		switch(this._image.type) {
		case Image.Type.Simple: 
		default:
			// Scales the rect position to sprite pixels. For example, rect width 200, sprite width
			// 50 and x 100 give spriteRect.x + 25.
			calculatedX =  Mathf.FloorToInt(spriteRect.x + spriteRect.width * normalizedPosition.x / rect.width);
			calculatedY = Mathf.FloorToInt(spriteRect.y + spriteRect.height * normalizedPosition.y / rect.height);
			break;
			
		case Image.Type.Sliced:
		    Vector4 border = this._sprite.border;	
			
			//calculatedX
			if (normalizedPosition.x < border.x) { //Left Border
				// Inside a border, rect and sprite pixels map 1:1, counted from the nearest edge.
				calculatedX = Mathf.FloorToInt(spriteRect.x + normalizedPosition.x);
			} else if (normalizedPosition.x > rect.width - border.z) { //Right Border
				calculatedX = Mathf.FloorToInt(spriteRect.x + spriteRect.width - (rect.width - normalizedPosition.x));
			} else { //Middle
				// The fraction across the rect's stretched middle is multiplied by the sprite's
				// middle width.
				calculatedX = Mathf.FloorToInt(
					spriteRect.x 
					+ border.x //spriteRectBorder.x
					+ 
					(
						(
							(normalizedPosition.x - border.x) //(X - rectBorder.x)
						)
						/
						(rect.width - border.x - border.z)
					)
					*
					(
						(spriteRect.width - border.x - border.z)
					)
				);
			}
			
			//CalculatedY
			if (normalizedPosition.y < border.y) { //bottom Border
				calculatedY = Mathf.FloorToInt(spriteRect.y + normalizedPosition.y);
			} else if (normalizedPosition.y > rect.height - border.w) { //top Border
				calculatedY = Mathf.FloorToInt(spriteRect.y + spriteRect.height - (rect.height - normalizedPosition.y));
			} else { //Middle
				calculatedY = Mathf.FloorToInt(
					spriteRect.y 
					+ border.y //spriteRectBorder.y
					+ 
					(
						(
							(normalizedPosition.y - border.y) //(Y - rectBorder.y)
						)
						/
						(rect.height - border.y - border.w)
					)
					*
					(
						(spriteRect.height - border.y - border.w)
					)
				);
			} 				
			break;
		}			
		
		
		try {
			// GetPixel throws UnityException on an unreadable texture. The component then removes
			// itself, so later raycasts are no longer filtered.
			Color _color = _sprite.texture.GetPixel(calculatedX, calculatedY);
			return _color.a > 0;			
		} catch(UnityException){
			Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
			Destroy(this);
			return false;
		}
			
			
	}
}
