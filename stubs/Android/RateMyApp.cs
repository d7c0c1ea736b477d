// Stand-in for the review dialog plug-in's Java class: logs the dialog; the player's `send` command delivers the answer.
using UnityEngine;

namespace com.brinoza.tools
{
    public class RateMyApp
    {
        public static void showReviewPopup(object _activity, string _callbackObject)
        {
            Debug.Log("rate my app: review dialog shown, answer goes to " + _callbackObject + ".OnRateMyAppButtonResult");
        }
    }
}
