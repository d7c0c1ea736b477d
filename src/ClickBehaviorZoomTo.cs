/*
 * On a user click, asks for focus at interactive-object priority. Once granted, it points the
 * camera control at this object and hands focus back straight away. The static isEnabled switch
 * turns this off for every instance.
 */
using UnityEngine;

public class ClickBehaviorZoomTo : MonoBehaviour, IFocusHandler
{
    public static bool isEnabled = true;

    public void OnUserClick()
    {
        if(isEnabled == false)
        {
            Debug.LogWarning("click behavior zoom to is globally disabled! skipping...");
            return;
        }

        print ("clicked on object with click behavior zoom to");

        FocusManager.RequestFocus(this, FocusPriority.InteractiveObject);
    }

    public void OnGetFocus()
    {
        CameraControl camControl = CameraControl.GetInstance();
        camControl.SetTarget(gameObject);

        FocusManager.ReleaseFocus(this);
    }
}
