/*
 * Sends analytics events, optionally with one name and value pair, to a Java class through Unity's
 * Java bridge. The first logged event creates the Java object, passing it the current activity,
 * and keeps it in a static field that every later call reuses.
 */
using UnityEngine;

public class FlurryHandler
{
    private static AndroidJavaObject javaObject = null;

    private static void InitJavaObject()
    {
        if (javaObject != null)
            return;

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                javaObject = new AndroidJavaObject("com.brinoza.flurry.FlurryHandler", new object[] { currentActivity });
            }
        }
    }

    public static void LogEvent(string _name)
    {
        InitJavaObject();
        javaObject.Call("LogEvent", _name);
    }

    public static void LogEvent(string _name, string _paramName, string _paramValue)
    {
        InitJavaObject();
        javaObject.Call("LogEventWithParam", _name, _paramName, _paramValue);
    }
}
