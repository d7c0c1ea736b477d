/*
 * Forwards analytics events to an Android Java helper class through one static AndroidJavaObject.
 * The scene instance's Start creates that object, passes the Android full-version app token and
 * sends an initial resume. After that, OnApplicationPause forwards each pause and resume. The
 * static logging methods only reach Java once the object exists. Named custom events are turned
 * into tokens through the customEvents array set in the Inspector, read from the instance found in
 * the scene.
 */
using System;
using UnityEngine;

/// <summary>
/// static wrapper for the Android adjust.io java class
/// </summary>
public class AdjustIoHandler : MonoBehaviour 
{
    [Serializable]
    public sealed class AdjustIoEvent
    {
        public string eventName;

        public string tokenIosFull;
        public string tokenAndroidFull;
        public string tokenIosFree;
        public string tokenAndroidFree;
    }

    public AdjustIoEvent[] customEvents;
	
    public string appTokenIosFull     = "YOUR_ADJUST_APP_TOKEN_IOS_FULL";
    public string appTokenAndroidFull = string.Empty;

    public string appTokenIosFree     = "YOUR_ADJUST_APP_TOKEN_IOS_FREE";
    public string appTokenAndroidFree = "YOUR_ADJUST_APP_TOKEN_ANDROID_FREE";

    /// <summary>
    /// Shared by every static call. InitJavaObject creates it once, passing the current Unity
    /// activity as the constructor argument.
    /// </summary>
    private static AndroidJavaObject javaObject = null;
    private static bool unsupported_ios = false;

	private static void InitJavaObject()
	{
        if(javaObject != null)
            return;

        const string javaClassName = "com.brinoza.adjustio.AdjustIoHandler";

        Debug.Log("AdjustIoHandler: Android specific initialization");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
        {
            Debug.Log("AdjustIoHandler: Created AndroidJavaClass");
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) 
            {
                Debug.Log("AdjustIoHandler: Created AndroidJavaObject");
                javaObject = new AndroidJavaObject(javaClassName, new object[] { currentActivity});
            }
        }
	}

    protected void Start() 
    {
        // Only the Android full-version token is used here; the iOS and free tokens are not read.
        string app = appTokenAndroidFull;

        Debug.Log("AdjustIo token is: " + app);
        InitJavaObject();

        javaObject.Call("SetAppToken", app);
        // Calling the pause handler with false sends the first resume right after the token is
        // set.
        OnApplicationPause(false);
	}

	protected void OnApplicationPause(bool _pause) 
	{
        InitJavaObject();

		if(_pause)
        {
            javaObject.Call("Pause");
		}
		else
        {
            javaObject.Call("Resume");
		}
	}

	public static void LogEvent(string _token)
	{
        // If Start has not run yet, the event is dropped with an error instead of calling into
        // Java.
        if(javaObject == null)
        {
            Debug.LogError("you cannot access the AdjustIoHandler before its Awake method was called");

            return;
        }

        javaObject.Call("LogEvent", _token);
	}
	
	public static void LogEventWithParam(string _token, string _paramName, string _paramValue)
	{
        if(javaObject == null)
        {
            Debug.LogError("you cannot access the AdjustIoHandler before its Awake method was called");

            return;
        }

        javaObject.Call("LogEventWithParam", _token, _paramName, _paramValue);
	}
	
	public static void TrackRevenue(int _price, string _token)
	{
		if(unsupported_ios)
			return;

        // The price is sent as whole units times 100 minus one. For example, 3 becomes 299 and 1
        // becomes 99.
        int fakePrice = _price * 100 - 1;

        Debug.Log("TrackRevenue price in cents = " + fakePrice);
       
        if(javaObject == null)
        {
            Debug.LogError("you cannot access the AdjustIoHandler before its Awake method was called");

            return;
        }

        javaObject.Call("TrackRevenue", fakePrice, _token);
	}
	
	// = custom events + track revenue
	public static void LogCustomEvent(string _eventName)
	{
		string token = GetToken(_eventName);
		LogEvent(token);
	}
	
	public static void LogCustomEventWithParam(string _eventName, string _paramName, string _paramValue)
    {
        string token = GetToken(_eventName);
        LogEventWithParam(token, _paramName, _paramValue);
    }

    private static string GetToken(string _eventName)
    {
        // The token table lives on a scene instance, so every lookup searches the scene for one.
        AdjustIoHandler script = (AdjustIoHandler) FindObjectOfType(typeof(AdjustIoHandler));

        foreach (AdjustIoEvent e in script.customEvents)
        {
            if (e.eventName == _eventName)
                return script.GetTokenForEvent(e);
        }

        Debug.LogError("custom adjustio event not found: " + _eventName);
        // When no event name matches, this null is passed on to the logging call as the token.
        return null;
    }

    private string GetTokenForEvent(AdjustIoEvent _e)
    {
        // This is always the event's Android full-version token.
        string token = _e.tokenAndroidFull;
        
        Debug.Log("AdjustIo event token is: " + token);
        return token;
    }
}
