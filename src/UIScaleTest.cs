/*
 * Holds a static 1024x768 target size that UITest reads instead of UIScaleManager's instance
 * values.
 */
using UnityEngine;

public class UIScaleTest 
{
    public static int targetScreenWidth = 1024;
    public static int targetScreenHeight = 768;
	
	public static Vector2 GetTargetScreenSize() {
		return new Vector2(targetScreenWidth, targetScreenHeight);
	}
}
