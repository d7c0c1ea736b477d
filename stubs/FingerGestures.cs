// Stand-in for the FingerGestures touch-gesture plug-in: turns Input.touches into its finger, drag, swipe and pinch events.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public enum SwipeDirection { None, Left, Right, Up, Down }

    public delegate void FingerDownEventHandler(int _fingerIndex, Vector2 _fingerPos);
    public delegate void FingerUpEventHandler(int _fingerIndex, Vector2 _fingerPos, float _timeHeldDown);
    public delegate void FingerMoveEventHandler(int _fingerIndex, Vector2 _fingerPos);
    public delegate void FingerDragBeginEventHandler(int _fingerIndex, Vector2 _fingerPos, Vector2 _startPos);
    public delegate void FingerDragMoveEventHandler(int _fingerIndex, Vector2 _fingerPos, Vector2 _delta);
    public delegate void FingerDragEndEventHandler(int _fingerIndex, Vector2 _fingerPos);
    public delegate void PinchEventHandler(Vector2 _fingerPos1, Vector2 _fingerPos2);
    public delegate void PinchMoveEventHandler(Vector2 _fingerPos1, Vector2 _fingerPos2, float _delta);
    public delegate void SwipeEventHandler(Vector2 _startPos, SwipeDirection _direction, float _velocity);

    public static event FingerDownEventHandler OnFingerDown;
    public static event FingerUpEventHandler OnFingerUp;
    public static event FingerMoveEventHandler OnFingerMove;
    public static event FingerDragBeginEventHandler OnFingerDragBegin;
    public static event FingerDragMoveEventHandler OnFingerDragMove;
    public static event FingerDragEndEventHandler OnFingerDragEnd;
    public static event PinchEventHandler OnPinchBegin;
    public static event PinchMoveEventHandler OnPinchMove;
    public static event PinchEventHandler OnPinchEnd;
    public static event SwipeEventHandler OnSwipe;

    const float DRAG_THRESHOLD = 5f;        // pixels from the start before a drag begins
    const float SWIPE_MIN_DISTANCE = 50f;   // pixels
    const float SWIPE_MAX_DURATION = 0.5f;  // seconds

    class Finger
    {
        public Vector2 startPos;
        public Vector2 pos;
        public float startTime;
        public bool dragging;
    }

    private SortedDictionary<int, Finger> fingers = new SortedDictionary<int, Finger>();
    private bool pinching;
    private float pinchDistance = -1;
    private Vector2 pinchPos1;
    private Vector2 pinchPos2;

    protected void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            int id = touch.fingerId;
            Vector2 pos = touch.position;
            Finger finger;
            if (touch.phase == TouchPhase.Began || !fingers.TryGetValue(id, out finger))
            {
                finger = new Finger { startPos = pos, pos = pos, startTime = Time.time };
                fingers[id] = finger;
                if (OnFingerDown != null)
                    OnFingerDown(id, pos);
            }
            else if (pos != finger.pos)
            {
                Vector2 delta = pos - finger.pos;
                finger.pos = pos;
                if (OnFingerMove != null)
                    OnFingerMove(id, pos);
                if (!finger.dragging && Vector2.Distance(pos, finger.startPos) > DRAG_THRESHOLD)
                {
                    finger.dragging = true;
                    if (OnFingerDragBegin != null)
                        OnFingerDragBegin(id, pos, finger.startPos);
                }
                if (finger.dragging && OnFingerDragMove != null)
                    OnFingerDragMove(id, pos, delta);
            }

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                fingers.Remove(id);
                float duration = Time.time - finger.startTime;
                if (finger.dragging)
                {
                    if (OnFingerDragEnd != null)
                        OnFingerDragEnd(id, pos);
                    Vector2 move = pos - finger.startPos;
                    if (move.magnitude >= SWIPE_MIN_DISTANCE && duration <= SWIPE_MAX_DURATION && OnSwipe != null)
                    {
                        SwipeDirection dir;
                        if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
                            dir = move.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
                        else
                            dir = move.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
                        OnSwipe(finger.startPos, dir, move.magnitude / duration);
                    }
                }
                if (OnFingerUp != null)
                    OnFingerUp(id, pos, duration);
            }
        }
        UpdatePinch();
    }

    private void UpdatePinch()
    {
        if (fingers.Count < 2)
        {
            if (pinching && OnPinchEnd != null)
                OnPinchEnd(pinchPos1, pinchPos2);
            pinching = false;
            pinchDistance = -1;
            return;
        }

        IEnumerator<Finger> it = fingers.Values.GetEnumerator();
        it.MoveNext();
        pinchPos1 = it.Current.pos;
        it.MoveNext();
        pinchPos2 = it.Current.pos;
        float distance = Vector2.Distance(pinchPos1, pinchPos2);
        if (pinchDistance >= 0 && distance != pinchDistance)
        {
            if (!pinching)
            {
                pinching = true;
                if (OnPinchBegin != null)
                    OnPinchBegin(pinchPos1, pinchPos2);
            }
            if (OnPinchMove != null)
                OnPinchMove(pinchPos1, pinchPos2, distance - pinchDistance);
        }
        pinchDistance = distance;
    }
}
