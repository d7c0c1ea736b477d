/*
 * Shows the latest rate-popup status on a button; an empty status hides it. Clicking asks the
 * scene's RateMyApp to show its review popup.
 */
using UnityEngine;

public class RateMyAppPluginTester : MonoBehaviour
{
	private string message = "click to show rate popup";
	
	public void OnRateMyAppButtonResult(string _message)
	{
		message = _message;
	}
	
	protected void OnGUI()
	{
		if (!string.IsNullOrEmpty(message))
		{
			bool clicked = GUI.Button(new Rect(100, 200, 400, 50), "rate my app status: " + message);
			if (clicked)
			{
				RateMyApp rateApp = (RateMyApp) FindObjectOfType(typeof(RateMyApp));
				rateApp.ShowReviewPopup("RateMyAppPluginTester");
			}
		}
	}	
}
