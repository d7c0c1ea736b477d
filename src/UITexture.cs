/*
 * Draws a texture for its UIElement on each OnGUI pass. Its size is the texture's pixel size times
 * a per-axis scale, mapped through UIScaleManager. Left, Right, Top or Bottom alignment replaces
 * the scaled position with that screen edge plus a scaled offset. Otherwise y is flipped from
 * bottom-up to top-down. The last drawn rect is kept for GetRect, and the alpha field tints the
 * draw.
 */
using UnityEngine;

[RequireComponent (typeof (UIElement))]
public class UITexture : MonoBehaviour
{
	public Texture2D texture;
    [HideInInspector]
	public Vector2 scale = Vector2.one;
	protected float alpha = 1f;

    private UIElement uiElement;
	
	private Rect rect = new Rect(0f, 0f, 0f, 0f);
	
    public void Awake()
    {
        uiElement = GetComponent<UIElement>();
    }
	
	public void OnGUI() {
		if(enabled == false) return;
		
		if(texture == null) {
            Debug.LogWarning("ui texture is null: " + this);
			return;
		}

        Vector2 position = uiElement.GetAccumulatedPosition();
        Vector2 size = new Vector2(0f, 0f);
		
		if(texture != null) {
			size.x = texture.width * scale.x;
			size.y = texture.height * scale.y;
		}
		
		rect = new Rect(position.x, position.y, size.x, size.y);
		rect = UIScaleManager.ApplyScaleInfo(rect);

		float uiScale = UIScaleManager.GetScale();

        if (uiElement.alignX == UIAlignX.Left) {
            rect.x = 0;
            // The offset is in target units, so it is multiplied by the UI scale; a negative
            // offset moves the texture left of the Right edge.
            rect.x += uiElement.offset.x * uiScale;
        }
        else if (uiElement.alignX == UIAlignX.Right) {
            rect.x = Screen.width;
            rect.x += uiElement.offset.x * uiScale;
        }
		
        if(uiElement.alignY == UIAlignY.Top) {
            rect.y = 0;
			// Top alignment subtracts the offset and the scaled texture height from zero.
			rect.y -= uiElement.offset.y * uiScale;
			rect.y -= texture.height * uiScale;
        }
        else if (uiElement.alignY == UIAlignY.Bottom) {
            rect.y = Screen.height;
            rect.y += uiElement.offset.y * uiScale;
			rect.y -= texture.height * uiScale;
        }
		else {
			// Flips the bottom-up y to top-down. For example, on a 1080-pixel screen with y=100
			// and a texture 64 pixels tall at scale 1, the top is at 1080 - 100 - 64 = 916.
			rect.y = Screen.height - rect.y - texture.height * uiScale;
		}

        if (uiElement.floorPixelInset)
        {
            rect = Utils.FloorRect(rect);
        }
		
		// A higher zIndex gives a lower GUI.depth, so the texture is drawn in front.
		GUI.depth = 10000 - uiElement.zIndex;

		GUI.color = new Color(1f, 1f, 1f, alpha);
		GUI.DrawTexture(rect, texture);
		// Resets the color so that the alpha does not tint later GUI draws.
		GUI.color = Color.white;
	}
	
	public Rect GetRect()
	{
		return rect;
	}
	
	public float GetHeight() 
    {
		if(texture == null) {
			return 0f;
		}
		
		// Uses only the texture height and UI scale, without the per-axis scale.y.
		return texture.height * UIScaleManager.GetScale();
	}
}
