/*
 * Decides which component may act on input in a frame. Requests made during a frame are ignored
 * while the news view is visible or while focus is already held. In LateUpdate, the candidate with
 * the highest priority, then the highest zIndex, becomes the current focus and receives
 * OnGetFocus. The candidate list is cleared whether or not any candidate won, and focus stays with
 * the winner until it calls ReleaseFocus.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public sealed class FocusObject
{
    public int priority;
    public MonoBehaviour component;
    public int zIndex;

    public override string ToString()
    {
        return "FocusObject: " + component + " priority=" + priority + " zIndex=" + zIndex;
    }
}

// die singleton-klasse, die den focus verwaltet
// entwickler sollten nur die statische funktionen benutzen
public class FocusManager : MonoBehaviour
{
    static List<FocusObject> objects = new List<FocusObject>();
    FocusObject currentFocus = null;
    static FocusManager instance;

    public FocusManager()
    {
        // Static methods go through instance, so a FocusManager must exist before any request or
        // release.
        instance = this;
    }

    public void LateUpdate()
    {
        HandleFocus();
    }

    public static void RequestFocus(MonoBehaviour _component, FocusPriority _prio)
    {
        // Requests without a zIndex all share this value, so among them priority alone decides.
        RequestFocus(_component, _prio, -999999);
    }

    public static void RequestFocus(MonoBehaviour _component, FocusPriority _prio, int _zIndex)
    {
        if (NewsSystem.IsVisible() == true)
            return;

        if (instance.currentFocus != null)
        {
            Debug.Log("already having focus: " + instance.currentFocus);
            return;
        }

        FocusObject obj = new FocusObject();
        obj.priority = (int)_prio;
        obj.component = _component;
        obj.zIndex = _zIndex;
        objects.Add(obj);
    }

    public static void HandleFocus()
    {
        if(objects.Count != 0)
            print ("list of focus candidates: " + Utils.ListToString(objects));

        FocusObject newFocus = GetBestFocusObject();

        if(newFocus != null)
        {
            instance.currentFocus = newFocus;

            MonoBehaviour cmp = instance.currentFocus.component;
            print ("new focus: " + cmp);

            // A winner that has been destroyed, deactivated or disabled is dropped, leaving focus
            // empty.
            if(cmp == null || cmp.gameObject == null || cmp.gameObject.activeInHierarchy == false || cmp.enabled == false)
            {
                Debug.LogError("OnGetFocus failed because the object is destroyed or inactive!");
                instance.currentFocus = null;
            }
            else
            {
                // send msg
                if (cmp is IFocusHandler)
                    (cmp as IFocusHandler).OnGetFocus();
                else
                    Debug.LogError("component is not a IFocusHandler - it cannot be informed if it has focus or not");
            }
        }
            
        // Candidates count only for the frame in which they were requested.
        objects.Clear();
    }

    static FocusObject GetBestFocusObject()
    {
        if(objects.Count == 0)
            return null;

        int bestID = -1;
        int currBestPrio = -1;
        int currBestZIndex = -999999;

        for (int idx = 0; idx < objects.Count; idx++)
        {
            FocusObject obj = objects[idx];

            // Entries with a null component are skipped and can never win.
            if (obj.component == null)
            {
                Debug.LogError("FATAL ERROR: focus object: component is null!! " + obj);
                continue;
            }

            // Priority is compared first and zIndex breaks ties; because the comparison is strict,
            // the earliest request wins when both are equal.
            if(obj.priority > currBestPrio || (obj.priority == currBestPrio && obj.zIndex > currBestZIndex))
            {
                bestID = idx;
                currBestPrio = obj.priority;
                currBestZIndex = obj.zIndex;
            }
        }
        
        if(bestID == -1)
            return null;

        return objects[bestID];
    }

    public static void ReleaseFocus(MonoBehaviour _cmp)
    {
        if(instance.currentFocus == null)
        {
            Debug.LogWarning("unnecessary focus release: " + _cmp.gameObject);            
            return;
        }

        // A release from any component other than the holder is ignored.
        if(_cmp == instance.currentFocus.component)
        {
            instance.currentFocus = null;
            print ("released focus");
        }
    }

    public static bool IsFocusEmpty()
    {
        return instance.currentFocus == null;
    }
}
