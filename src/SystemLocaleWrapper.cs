/*
 * Returns the device's default language as Java's Locale reports it, such as "en" for an English
 * locale.
 */
using UnityEngine;

public class SystemLocaleWrapper
{
    public static string GetPreferredLocale()
    {
        using (AndroidJavaClass locale = new AndroidJavaClass("java.util.Locale"))
        {
            using (AndroidJavaObject current = locale.CallStatic<AndroidJavaObject>("getDefault"))
            {
                return current.Call<string>("getLanguage");
            }
        }
    }
}
