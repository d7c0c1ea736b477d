/*
 * Draws a label or an editable text field for a UIElement with immediate-mode GUI. It turns the
 * element's bottom-up target-space position into a top-down screen rect. Text is set directly or
 * through localization, and textHasChanged marks when emptiness must be checked again. Font size
 * comes from scaling the GUI matrix: the rect is divided by a factor and the matrix multiplies it
 * back, so glyphs from the best font reach the desired size.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UIElement))]
public class UITextField : MonoBehaviour
{
    public FontName font;
    public int desiredFontSize;
    public Color fontColor;

    public string startupLocaId;
	public string text;
    public bool wordWrap = true;

    [HideInInspector]
    public bool render = true;

    public TextAnchor align;
    public bool editable = false;

    public Vector2 dimension;

    private GUIStyle guiStyle = GUIStyle.none;
    private int count = 0;
    private UIElement uiElement;
    private float scaleFactor;
	
	private bool textEmpty = false;

    public bool textHasChanged = true;
    public void Start()
    {
        uiElement = GetComponent<UIElement>();

        if (startupLocaId != null && startupLocaId != String.Empty)
        {
			
            SetLocalizedText(startupLocaId);
        }

        UpdateGUIStyle();
    }
	
	public void SetLocalizedText(string _locaId) {
		text = LocaManager.GetString(_locaId);
        textHasChanged = true;
	}
    
	public void SetText(string _text) {
		text = _text;
        textHasChanged = true;
	}

    public void SetDimension(int _x, int _y)
    {
        dimension.x = _x;
        dimension.y = _y;
    }

    public void OnGUI()
    {
        if (enabled == false) return;
        if (render == false) return;

        // The first two OnGUI calls draw nothing; drawing starts on the third call.
        if(count < 2)
        {
            count++;
            return;
        }
		
		if (editable) {
			uiElement.enabled = true;
            textEmpty = false;
		}
		else {
            if (textHasChanged)
            {
                // Empty read-only text disables the UIElement and skips drawing until the text
                // changes. Editable fields always stay enabled, so they can be typed into.
                textEmpty = text.Length == 0;
                uiElement.enabled = !textEmpty;
            }
			
            if (textEmpty) return;
		}
		
		// A higher zIndex gives a lower GUI.depth, and Unity draws lower depths on top.
		GUI.depth = 10000 - uiElement.zIndex;
        guiStyle.wordWrap = wordWrap;
		guiStyle.alignment = align;

        Vector2 position = uiElement.GetAccumulatedPosition();
        Vector2 target = UIScaleManager.GetTargetScreenSize();
        // Flips the bottom-up position to top-down. For example, with a target height of 768,
        // y=100 and a height of 50, the field's top sits at 618.
        position.y = target.y - position.y - dimension.y;
        Rect rect = new Rect(position.x, position.y, dimension.x, dimension.y);

        rect = UIScaleManager.ApplyScaleInfo(rect);
        // Refreshes scaleFactor from the current UI scale before it is used to divide the rect.
        UpdateGUIStyle();

        // Divides the screen rect by scaleFactor because the matrix set below multiplies
        // everything by it again. For example, with a factor of 3, a 300-pixel width becomes 100
        // and is drawn back at 300.
        rect.x /= scaleFactor;
        rect.y /= scaleFactor;
        rect.width /= scaleFactor;
        rect.height /= scaleFactor;

        Vector3 scaleVector = new Vector3(scaleFactor, scaleFactor, 1f);
        Matrix4x4 oldMatrix = GUI.matrix;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scaleVector);

		if (editable) text = GUI.TextField(rect, text, guiStyle);
		else GUI.Label(rect, text, guiStyle);

        // Restores the previous matrix so that later GUI drawing is not scaled by this field's
        // factor.
        GUI.matrix = oldMatrix;
    }

    private void UpdateGUIStyle()
    {
        FontInstance fontInstance = FontManager.GetBestFont(font);
        guiStyle.font = fontInstance.font;
        guiStyle.normal.textColor = fontColor;

        // For example, a desired size of 24 with a 12-point best font at UI scale 1.5 gives a
        // factor of 24/12*1.5 = 3.
        scaleFactor = (float)desiredFontSize / fontInstance.size * UIScaleManager.GetScale();
    }
}
