/*
 * Schedules local notifications through an Android Java helper whenever the app is paused or quit,
 * and on resume measures whether the user came back because of one. EnableNotifications cancels
 * earlier alarms and schedules each active NotificationInfo child that has a non-empty message. It
 * records each expected fire time in PlayerPrefs under NOTIFICATIONS. OnGameRestarted reads those
 * records, logs one return event per record, then cancels everything. Start must have created the
 * Java object before any alarm is scheduled or cancelled.
 */
using UnityEngine;
using System;

public class NotificationManager : MonoBehaviour 
{
	private NotificationInfo[] notifications;
	private AndroidJavaObject javaObject;
	
	public bool fakeSleepEventNow = false;
	public bool fakeAwakeEventNow = false;

	public string titleLocaId = "NOTIFICATION_TITLE_ANDROID";
	public int userResponseTime = 30; // how long in seconds shall a user has before missing his return?

	protected void Awake()
	{
		// Inactive children are included too. Each child's index in this array later serves as its
		// alarm id.
		notifications = GetComponentsInChildren<NotificationInfo>(true);
	}

	protected void Start() 
	{
		if(javaObject != null)
		{
			Debug.LogWarning("SimpleNotification java object already initialized... skipping");
			return;
		}

		const string javaClassName = "com.brinoza.tools.AndroidNotification";
		
		using(AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			using(AndroidJavaObject currentActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity")) 
			{
				javaObject = new AndroidJavaObject(javaClassName, new object[] { currentActivity });
			}
		}
	}
	
	private void Schedule(string _androidTitle, string _message, int _secondsFromNow, string _eventType, int _id)
	{
		Debug.Log("scheduling android alert driven notification with alert id: " + _id);
		javaObject.Call("Schedule", _androidTitle, _message, _secondsFromNow, _id);
	}
	
	private void CancelAll()
	{
		Debug.Log("cancel android notification");

		// cancel all notification alarms
		string nots = PlayerPrefs.GetString("NOTIFICATIONS");

		// Records are "eventType#ticks#id" lines, each ending in a newline, so the last split
		// element is empty and skipped. An empty preference yields a single element and no
		// iterations.
		string[] lines = nots.Split('\n');
		for(int n = 0; n < lines.Length - 1; n++)
		{
			string[] values = lines[n].Split('#');

			int id;
			if(values.Length < 3 || !int.TryParse(values[2], out id))
			{
				Debug.LogError("error parsing int for notification i:" + n);
				continue;
			}
			
			Debug.Log ("cancel android alert with id: " + id);
			// The id read back here is the array index that EnableNotifications passed to
			// Schedule.
			javaObject.Call("Cancel", id);
		}

		// all alarms canceled -> clear list
		PlayerPrefs.DeleteKey("NOTIFICATIONS");
		PlayerPrefs.Save();
	}

	protected void Update()
	{
		// Setting either flag in the Inspector runs the pause or resume path once on the next
		// frame, then clears the flag.
		if (fakeSleepEventNow) { fakeSleepEventNow = false; OnApplicationPause(true); }
		if (fakeAwakeEventNow) { fakeAwakeEventNow = false; OnApplicationPause(false); }
	}

	protected void OnApplicationPause(bool _pause) 
	{
		if(_pause)
			EnableNotifications();
		else
			OnGameRestarted();
	}

	private void EnableNotifications()
	{
		// Alarms recorded earlier are cancelled and the record cleared before new ones are
		// scheduled.
		CancelAll();

        Debug.Log("############################### enable notifications: " + notifications.Length);

        NotificationInfo info;
        string nots = string.Empty;
		for(int i = 0; i < notifications.Length; i++)
		{
			info = notifications[i];
			
			if(!info.isActive)
			{
                Debug.Log("skipping inactive notification: " + info);
				continue;
			}
			
			Debug.Log("check local notification: " + info.flurryEventType);

			// grab notification data to be displayed to the user
			string title = LocaManager.GetString(titleLocaId);
			string msg = info.GetLocalizedMessage();

            // Notifications with an empty message are neither scheduled nor recorded.
            if(string.IsNullOrEmpty(msg))
            {
                Debug.Log("notification string is not set and will be ignored for notification:" + info);
                continue;
            }

			Schedule(title, msg, info.delaySeconds, info.flurryEventType, i);
				
			// save to preferences so that we can check whether the user has stayed away with an alert in the background 
			long ticksFired = DateTime.UtcNow.AddSeconds(info.delaySeconds).Ticks;
			nots += info.flurryEventType + "#" + ticksFired + "#" + i + "\n";
			
			Debug.Log("saved time: " + ticksFired);
		}
		
		// Written even when empty, which replaces any earlier list.
		PlayerPrefs.SetString("NOTIFICATIONS", nots);
		PlayerPrefs.Save();
	}
	
	private void OnGameRestarted()
	{
        Debug.Log("notification check after restarting game...");

		string nots = PlayerPrefs.GetString("NOTIFICATIONS");
		
		string[] lines = nots.Split('\n');
		for(int j = 0; j < lines.Length - 1; j++)
		{
			string[] values = lines[j].Split('#');
			string eventType = values[0];

			long time;
			if(!long.TryParse(values[1], out time))
			{
				Debug.LogError("error parsing long for notification:" + values[1] + "  i:" + j);
				continue;
			}
		
			Debug.Log("found saved notification in player prefs:" + eventType + " ticks:" + time);

			
			// deltaTime is the number of seconds since the expected fire time. With a 10-second
			// delay, a return after 25 s gives 15, within the default 30-second window, so it
			// counts as success. A return after 5 s gives -5 (before the notification), and after
			// 60 s gives 50 (late).
			DateTime date = new DateTime(time);
			int deltaTime = (int)(DateTime.UtcNow - date).TotalSeconds;

            FlurryHandler.LogEvent("Notification_Return_" + eventType, "elapsedTime", deltaTime.ToString());
			
			if(deltaTime < 0)
			{
				Debug.Log(">>>>>>>> skipping notification");
                FlurryHandler.LogEvent("Notification_ReturnBeforeNotified");
			}
			else if(deltaTime <= userResponseTime)
			{
				Debug.Log(">>>>>>>> user has restarted the app due to notification of type:" + eventType);
				FlurryHandler.LogEvent("Notification_ReturnSuccess", "eventType", eventType);
			}
			else
			{
				Debug.Log(">>>>>>>> restarted app outside of the elapsed time frame:" + eventType + "  elapsed time:" + deltaTime);
                FlurryHandler.LogEvent("Notification_ReturnLate", "eventType", eventType);
			}
		}
		
		// delete all notifications from player prefs since they are irrelevant now
		CancelAll();
	}

	protected void OnApplicationQuit() 
	{
		Debug.Log("application quit - clearing old notifications and enabling new notifications");
		// Quitting schedules notifications the same way pausing does.
		EnableNotifications();
	}
}
