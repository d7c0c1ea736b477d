/*
 * Computes one uniform UI scale and a centering origin that map a fixed target resolution onto the
 * current screen, and exposes them through static methods. Update recomputes only when the screen
 * size differs from the last one seen. It writes into a single shared UIScaleInfo object that
 * every static getter returns. The constructor stores the latest instance, so GetTargetScreenSize
 * reads that instance's inspector target size. ApplyScaleInfo maps target-space rects to screen
 * pixels, and ReverseApplyScaleInfo divides that mapping back out.
 */
using UnityEngine;

public class UIScaleInfo 
{
	public float scale = 1f;
	public Vector2 origin = Vector2.zero;
	
	public string toString() {
	    return "UIScaleInfo: scale="+scale+" origin:"+origin;
	}
}

public class UIScaleManager : MonoBehaviour
{
    private static UIScaleManager instance;
    /// <summary>
    /// Starts at zero, so the first Update on any nonzero screen runs CalculateScaling; until then
    /// the scale stays 1 and the origin stays zero.
    /// </summary>
    private static Vector2 lastScreenSize = Vector2.zero;
	private static UIScaleInfo currentScaleInfo = new UIScaleInfo();

    public int targetScreenWidth = 1024;
    public int targetScreenHeight = 768;
	
	public UIScaleManager() {
	    UIScaleManager.instance = this;
	}

    public void Update()
    {
        if (lastScreenSize.x == Screen.width && lastScreenSize.y == Screen.height)
        {
            return;
        }

        CalculateScaling();
    }

    private void CalculateScaling()
    {
        float scaleX = Screen.width/(float) targetScreenWidth;
        float scaleY = Screen.height/(float) targetScreenHeight;
        // The smaller ratio keeps the whole target area on screen. For example, 1920x1080 over
        // 1024x768 gives min(1.875, 1.40625) = 1.40625.
        currentScaleInfo.scale = Mathf.Min(scaleX, scaleY);
		
		// Centers the scaled area on the axis with spare room. In the example, x = (1920 - 1440)/2
		// = 240 and y = (1080 - 1080)/2 = 0.
		currentScaleInfo.origin.x = (Screen.width - targetScreenWidth * currentScaleInfo.scale)/2f;
		currentScaleInfo.origin.y = (Screen.height - targetScreenHeight * currentScaleInfo.scale)/2f;
		
		
        lastScreenSize.x = Screen.width;
        lastScreenSize.y = Screen.height;
    }

    public static void ApplyScale(UIElement _obj)
    {
        _obj.BroadcastMessage("OnRescale", SendMessageOptions.DontRequireReceiver);
    }

    public static float GetScale() 
    {
        return currentScaleInfo.scale;
    }

    public static UIScaleInfo GetCurrentScaleInfo()
    {
        return UIScaleManager.currentScaleInfo;
    }

    public static Vector2 GetTargetScreenSize()
    {
        return new Vector2(UIScaleManager.instance.targetScreenWidth, UIScaleManager.instance.targetScreenHeight);
    }

    public static Rect ApplyScaleInfo(Rect _rect)
    {
        Rect rect = new Rect();
        // Scales first and then adds the origin. In the example, a target rect at x=100 lands at
        // 100*1.40625 + 240 = 380.625 pixels.
        rect.x = _rect.x * UIScaleManager.currentScaleInfo.scale + currentScaleInfo.origin.x;
		rect.y = _rect.y * UIScaleManager.currentScaleInfo.scale + currentScaleInfo.origin.y;
        rect.width = _rect.width * UIScaleManager.currentScaleInfo.scale;
        rect.height = _rect.height * UIScaleManager.currentScaleInfo.scale;
		
		return rect;
    }
	
	public static Rect ReverseApplyScaleInfo(Rect _rect) {
		Rect rect = new Rect();
		// Subtracts the origin before dividing by the scale, the exact inverse of ApplyScaleInfo's
		// order.
		rect.x = (_rect.x - currentScaleInfo.origin.x) / currentScaleInfo.scale;
		rect.y = (_rect.y - currentScaleInfo.origin.y) / currentScaleInfo.scale;
		rect.width = _rect.width  / currentScaleInfo.scale;
        rect.height = _rect.height / currentScaleInfo.scale;
		
		return rect;
	}
}
