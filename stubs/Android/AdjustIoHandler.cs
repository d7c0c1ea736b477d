// Stand-in for the adjust.io plug-in's Java class: logs and keeps each call.
using System.Collections.Generic;
using UnityEngine;

namespace com.brinoza.adjustio
{
    public class AdjustIoHandler
    {
        public static List<string> Events = new List<string>();

        public AdjustIoHandler(object _activity) { }

        public void SetAppToken(string _token) { Log("app token " + _token); }
        public void Pause() { Log("pause"); }
        public void Resume() { Log("resume"); }
        public void LogEvent(string _token) { Log("event " + _token); }
        public void LogEventWithParam(string _token, string _name, string _value) { Log("event " + _token + " " + _name + "=" + _value); }
        public void TrackRevenue(int _cents, string _token) { Log("revenue " + _cents + " " + _token); }

        private static void Log(string _text)
        {
            Events.Add(_text);
            Debug.Log("adjust: " + _text);
        }
    }
}
