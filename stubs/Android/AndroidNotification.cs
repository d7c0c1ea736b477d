// Stand-in for the local notification plug-in's Java class: keeps and logs the scheduled notifications.
using System.Collections.Generic;
using UnityEngine;

namespace com.brinoza.tools
{
    public class AndroidNotification
    {
        public static Dictionary<int, string> Scheduled = new Dictionary<int, string>();

        public AndroidNotification(object _activity) { }

        public void Schedule(string _title, string _message, int _seconds, int _id)
        {
            Scheduled[_id] = _title + ": " + _message + " in " + _seconds + "s";
            Debug.Log("notification scheduled: " + _id + " " + Scheduled[_id]);
        }

        public void Cancel(int _id)
        {
            Scheduled.Remove(_id);
            Debug.Log("notification canceled: " + _id);
        }
    }
}
