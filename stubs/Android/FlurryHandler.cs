// Stand-in for the Flurry analytics plug-in's Java class: logs and keeps each event.
using System.Collections.Generic;
using UnityEngine;

namespace com.brinoza.flurry
{
    public class FlurryHandler
    {
        public static List<string> Events = new List<string>();

        public FlurryHandler(object _activity) { }

        public void LogEvent(string _name) { Log(_name); }
        public void LogEventWithParam(string _name, string _paramName, string _paramValue) { Log(_name + " " + _paramName + "=" + _paramValue); }

        private static void Log(string _text)
        {
            Events.Add(_text);
            Debug.Log("flurry: " + _text);
        }
    }
}
