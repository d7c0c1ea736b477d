/*
 * Lets a swipe on the current camera target move the camera along a linked list of targets or back
 * out. A swipe counts only when this object is the camera's current target; the direction is then
 * stored and focus requested. When focus arrives, it is released at once and acted on: left goes
 * to the next object, right to the previous, and up or down to overview or to a set overview
 * target. The stored direction is then reset to None.
 */
using UnityEngine;

public class SwipeBehaviorZoomTo : MonoBehaviour, IFocusHandler
{
	public void OnEnable()
    {
        FingerGestures.OnSwipe += OnSwipe;
	}

    public void OnDisable()
    {
        FingerGestures.OnSwipe -= OnSwipe;
    }

    public static bool isEnabled = true;

    public void OnSwipe(Vector2 _startPos, FingerGestures.SwipeDirection _direction, float _velocity)
    {
        CameraTarget currentTarget = CameraControl.GetInstance().currentTarget;

        // Every instance receives every swipe; only the one whose object is the current target
        // reacts.
        if (currentTarget.gameObject != gameObject)
        {
            return;
        }

        if (isEnabled == false)
        {
            Debug.LogWarning("swipe behavior zoom to is globally disabled! skipping...");
            return;
        }

        direction = _direction;

        FocusManager.RequestFocus(this, FocusPriority.CameraMovement);
    }

    public void OnGetFocus()
    {
        FocusManager.ReleaseFocus(this);

        // The global switch is checked again when focus is granted, not only when it was
        // requested.
        if (isEnabled == false)
        {
            Debug.LogWarning("swipe behavior zoom to is globally disabled! skipping...");
            return;
        }

        CameraControl camControl = CameraControl.GetInstance();

        GameObjectLinkedList list = GetList(camControl);
        // A missing list or link makes a left or right swipe do nothing.
        if (direction == FingerGestures.SwipeDirection.Left && list != null && list.next != null)
            camControl.SetTarget(list.next);

        if (direction == FingerGestures.SwipeDirection.Right && list != null && list.prev != null)
            camControl.SetTarget(list.prev);

        if (direction == FingerGestures.SwipeDirection.Up || direction == FingerGestures.SwipeDirection.Down)
        {
            if (overviewTarget == null)
                camControl.Overview();

            else
                camControl.SetTarget(overviewTarget.gameObject);
        }

        direction = FingerGestures.SwipeDirection.None;
    }

    static GameObjectLinkedList GetList(CameraControl _camControl)
    {
        // Without a main camera or a current target object, no list is returned.
        if (Camera.main != null)
        {
            GameObject current = _camControl.currentTarget.gameObject;
            if (current == null)
            {
                return null;
            }

            return current.GetComponent<GameObjectLinkedList>();
        }

        return null;
    }

    public FingerGestures.SwipeDirection direction = FingerGestures.SwipeDirection.None;
    public CameraTarget overviewTarget = null;
}
