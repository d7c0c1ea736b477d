// Stand-in for Unity's Java player class: the activity and UnitySendMessage, delivered at the start of the next frame.
namespace android.app
{
    public class Activity { }
}

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static android.app.Activity currentActivity = new android.app.Activity();

        public static void UnitySendMessage(string _obj, string _method, string _msg)
        {
            UnityEngine.Host.SendMessageNextFrame(_obj, _method, _msg);
        }
    }
}
