/*
 * Shows a text label and tints the renderer of this object when it sits near the screen center,
 * fading both with distance. Each LateUpdate measures the viewport distance from the object to the
 * center and combines it with the camera control's overview factor into an intensity from 0 to 1.
 * It then shows or hides the label, text and renderer by comparing the squared intensity with a
 * fixed threshold. While visible, the label is placed above the object in unscaled UI coordinates,
 * and its alpha follows the squared intensity.
 */
using UnityEngine;

public class Highlight : MonoBehaviour
{
	// Use this for initialization
	protected void Start ()
	{
        uiElement = uitext.GetComponent<UIElement>();
        camControl = Camera.main.GetComponent<CameraControl>();
	}
	
	// Update is called once per frame
	public void LateUpdate()
	{
        if (uitext == null || uitext.text.Length == 0)
        {
            // no text? dont display
            SetVisible(false);
            return;
        }

        // fade out depending on distance to center
        Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);

        if (use2DDistanceOnly)
        {
            // Zeroing z drops the viewport depth, so only on-screen offset counts.
            screenPos.z = 0;
        }

        float dist = Vector3.Distance(screenPos, center);
        float overv = camControl.GetOverviewFactor();
        
        // With distanceRange 0.1 and overview factor 1, a distance of 0.1 gives 1 - 0.2 = 0.8
        // (squared 0.64, shown), while 0.2 gives 0.3 (squared 0.09, hidden).
        intensity = distanceRange / dist * overv;

        if (invertOverviewCameraAlphaMultiplier)
        {
            // Inverted mode ignores distance except as a hard cut-off beyond distanceRange, and
            // intensity rises as the overview factor falls.
            intensity = 1 - overv;

            if (dist > distanceRange)
            {
                intensity = 0;
            }
        }
        else
        {
            intensity -= 0.2f;
        }
        
        intensity = Mathf.Clamp01(intensity);

	    float intf = intensity * intensity;

        // set active
        if (intf > 0.1337f)
            SetVisible(true);
        else
            SetVisible(false);
	}

    void SetVisible(bool _visible)
    {
        if (_visible == true)
        {
            uiElement.enabled = true;
            uitext.enabled = true;

            if (renderer != null)
            {
                renderer.enabled = true;
                // The tint moves from white toward highlightColor as intensity grows.
                renderer.material.color = Color.Lerp(Color.white, highlightColor, intensity);
            }

            UpdateLabel(intensity);
        }
        else
        {
            uiElement.enabled = false;
            uitext.enabled = false;

            if (renderer != null)
                renderer.enabled = false;
        }
    }

    void UpdateLabel(float _intensity)
    {
        Color c = highlightColor;
        c.a = _intensity * _intensity;
        uitext.fontColor = c;

        Vector3 start = transform.position;
        // The label is anchored height units above the object's position.
        start.y += height;

        Vector3 pos = Camera.main.WorldToScreenPoint(start);
        Rect rect = new Rect(pos.x, pos.y, 0, 0);
        // The screen point is converted back to unscaled UI coordinates, then shifted by half the
        // text dimension so the label centers on it.
        rect = UIScaleManager.ReverseApplyScaleInfo(rect);

        pos.x = rect.x;
        pos.y = rect.y;

        pos.x -= uitext.dimension.x / 2;
        pos.y -= uitext.dimension.y / 2;

        uiElement.position = new Vector2(pos.x, pos.y);
    }

    public UITextField uitext;
    public bool invertOverviewCameraAlphaMultiplier;
    public Color highlightColor = new Color(0.5f, 1, 0);
    public float height = 1.0f;
    public float distanceRange = 0.1f;

    public bool use2DDistanceOnly = true;

    private static Vector3 center = new Vector3(0.5f, 0.5f, 0);

    private UIElement uiElement;
    private CameraControl camControl;
    private float intensity;
}
