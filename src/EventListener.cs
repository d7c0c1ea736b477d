using UnityEngine;

[System.Serializable]
public class EventInfo
{
    public EventListener caller = null;
    public EventData userData = null;
}

[System.Serializable]
public class EventData
{
    public string stringData = null;
    public int intData = 0;
}

public class EventListener : MonoBehaviour
{
	// make sure the target has a
	// public void OnCustomEventFire(EventInfo _eventInfo);
	// method
	public GameObject target;

	// you can also tell the listener target by using the name of the unique object
	// this may be a bit confusing - if you do not set <target> by using a UNITY editor reference,
	// then the script will look for the target with the unique name at startup!
	// which means: if target is set to none in the editor, the eventlistener will search for the object by name
	public string targetByUniqueName;

    public CustomEvent eventType;
    public string callback;

    public EventData userData = null;

    public void HandleEvent(CustomEvent _eventType)
    {
        // If target is not set, it is looked up by name on every event until found.
        if (target == null)
        {
            target = GameObject.Find(targetByUniqueName);
            print ("targetByUniqueName is: " + target);
        }

        if (target != null && callback != null && eventType == _eventType)
        {
            EventInfo info = new EventInfo();
            info.caller = this;
            info.userData = userData;

            Debug.Log("new event fired from: " + gameObject.name);
            // RequireReceiver makes a missing callback method on the target log an error.
            target.SendMessage(callback, info, SendMessageOptions.RequireReceiver);
        }
        else
        {
            Debug.LogWarning("cannot handle event");
        }
    }
}
