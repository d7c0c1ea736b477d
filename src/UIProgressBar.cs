/*
 * Shrinks the GUITexture's pixel inset width by the fill fraction and moves an optional icon to
 * the bar's end. The icon position is converted back to unscaled units. OnEnable runs the resize
 * at once and then forces a UIElement refresh.
 */
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class UIProgressBar : MonoBehaviour, ILateUIUpdate {

    public float fill;
    public UIElement icon;

    public void LateUIUpdate() 
    {
        Rect r = guiTexture.pixelInset;
        r.width *= fill;
        guiTexture.pixelInset = r;

        if (icon != null)
        {
            icon.offset.x = guiTexture.pixelInset.width / UIScaleManager.GetScale();
        }
    }
	
	public void OnEnable()
	{
		LateUIUpdate();
		UIElement element = gameObject.GetComponent<UIElement>();
		element.ForceUiUpdate();
	}
}
