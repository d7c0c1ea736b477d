/*
 * Opens the review dialog by calling a static Java method with the current activity, and returns
 * at once without the user's choice. Every Java handle it opens is disposed before it returns.
 */
using UnityEngine;

public class RateMyApp : MonoBehaviour
{
    // the answer comes back as UnitySendMessage(_callbackObjectName, "OnRateMyAppButtonResult", result)
    public void ShowReviewPopup(string _callbackObjectName)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass rate = new AndroidJavaClass("com.brinoza.tools.RateMyApp"))
                {
                    rate.CallStatic("showReviewPopup", currentActivity, _callbackObjectName);
                }
            }
        }
    }
}
