/*
 * Detects taps on scene objects. On first-finger down, it records the object hit by a ray from the
 * main camera along with the screen position. On finger up, it raycasts again, and if the finger
 * barely moved and hit the same object, it sends OnUserClick to that object. The pressed object
 * and the last hit data are kept in static fields that other code can query.
 */
using UnityEngine;

public class ClickRayCast : MonoBehaviour {

    private static float MAX_MOVE_DIST = 16.0f;

    private static GameObject downObject;
    private static Vector2 downScreenPos;
    private static RaycastHit hitInfo;

    public void OnEnable()
    {
        FingerGestures.OnFingerDown += OnFingerDown;
        FingerGestures.OnFingerUp += OnFingerUp;
    }

    public void OnDisable()
    {
        FingerGestures.OnFingerDown -= OnFingerDown;
        FingerGestures.OnFingerUp -= OnFingerUp;
    }

    void OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        if(fingerIndex != 0)
        {
            Debug.Log("wrong finger down in click raycast (only first finger is allowed)");
            return;
        }

        downObject = GetObjectUnderPoint(fingerPos.x, fingerPos.y);
        downScreenPos = fingerPos;
    }

    void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        if(fingerIndex != 0)
        {
            Debug.Log("wrong finger up (only the first finger is allowed)");
            return ;
        }

        Vector2 delta = fingerPos - downScreenPos;
	    // The tolerance scales with screen width: 16 px at 1024 wide and 32 px at 2048. It is
	    // compared squared against the squared move.
	    float max_dist = Screen.width / 1024.0f * MAX_MOVE_DIST;
        if(delta.sqrMagnitude > max_dist * max_dist)
        {
            Debug.Log("click skipped beaucse too far from start pos");
            return;
        }

        GameObject obj = GetObjectUnderPoint(fingerPos.x, fingerPos.y);
        
        // Down and up must land on the same object, so dragging from one object onto another is
        // not a click.
        if(downObject != null && obj == downObject)
        {
            OnObjectActivated(obj);
        }
    }

    void OnObjectActivated(GameObject _obj)
    {
        Debug.Log("clicked object: " + _obj);

        // Objects without an OnUserClick handler ignore the message rather than raising an error.
        _obj.SendMessage("OnUserClick", SendMessageOptions.DontRequireReceiver);
    }

    public static GameObject GetObjectUnderPoint(float _x, float _y)
    {
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(_x, _y, 0));

        const float rayMaxDistance = 100;
        // Only layer 8 is tested, up to 100 units from the camera.
        const int layerMask = 1 << 8;

        // hitInfo is static and overwritten by every call, so GetHitInfo returns the most recent
        // raycast.
        bool hit = Physics.Raycast(ray, out hitInfo, rayMaxDistance, layerMask);

        if(hit)
        {
            GameObject obj = hitInfo.collider.gameObject;

            if(obj != null)
            {
                // Returns the hit collider's parent object, not the collider's own object.
                GameObject parent = obj.transform.parent.gameObject;

                return parent;
            }
        }

        return null;
    }

    public static GameObject GetDownObject()
    {
        return downObject;
    }

    public static RaycastHit GetHitInfo()
    {
        return hitInfo;
    }
}
