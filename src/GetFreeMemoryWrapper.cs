/*
 * Reads free and total memory in bytes from a static Java class, opening and disposing a new class
 * handle on each call.
 */
using UnityEngine;

public class GetFreeMemoryWrapper
{
    public static int GetFreeMemoryBytes()
    {
        return CallPlugin("getFreeMemoryBytes");
    }

    public static int GetTotalMemoryBytes()
    {
        return CallPlugin("getTotalMemoryBytes");
    }

    static int CallPlugin(string _method)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.brinoza.tools.GetFreeMemory"))
        {
            return jc.CallStatic<int>(_method);
        }
    }
}
