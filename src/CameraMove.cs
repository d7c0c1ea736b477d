/*
 * Turns one-finger drags and pinches into movement of the camera control's move target, but only
 * while the camera is in overview and this component holds focus from the focus manager. While it
 * has focus, each frame reads the pointer delta, scales it by sensitivity and current height,
 * rotates it to the camera's yaw, and applies it together with any pending pinch zoom. Without
 * focus, the last delta decays as momentum until it is shorter than minMovement. Every move is
 * clamped into the cameraArea box and between minHeight and maxHeight.
 */
using UnityEngine;

// this script applies drag and pinch finger gestures to move the camera
[RequireComponent(typeof(CameraControl))]
public class CameraMove : MonoBehaviour, IFocusHandler
{
    CameraControl camControl;
    /// <summary>
    /// Set true only by OnGetFocus and cleared by ReleaseFocus; Update uses it to choose between
    /// direct control and momentum.
    /// </summary>
    bool isActive = false;

    public BoxCollider cameraArea;

    // sensitivity of the swipe
    public float moveSensitivity = 20;
    /// <summary>
    /// (-1,-1) marks that no pointer position is stored yet, so the first sample of a drag yields a
    /// zero delta.
    /// </summary>
    Vector2 oldPos = new Vector2(-1,-1);

    /// <summary>
    /// The last world-space move that was applied, reused as momentum after the finger lifts.
    /// </summary>
    Vector3 lastDelta = Vector3.zero;
    public float fadeoutIntensity = 0.9f;
    public float minMovement = 0.01f;

    public float zoomSensitivity = 4;
    public float minHeight = 4;
    public float maxHeight = 13;

    public float zoomMovementScale = 0.2f;

    /// <summary>
    /// A pending vertical move from the pinch, consumed and zeroed by the next focused Update.
    /// </summary>
    private float zoom;

    //-----------------------------------
    // public functions
    //-----------------------------------
    // Use this for initialization
	public void Start ()
    {
        camControl = GetComponent<CameraControl>();
	}

    public void ResetDelta()
    {
        lastDelta = Vector3.zero;
    }

    public void EndDrag()
    {
        ReleaseFocus();
        oldPos = new Vector2(-1,-1);
    }

    //-----------------------------------
    // private functions
    //-----------------------------------
	
	// magic unity3d function: called when the script becomes enabled
    public void OnEnable()
    {
        // These subscriptions are paired with the removals in OnDisable, so a disabled component
        // receives no gesture callbacks.
        FingerGestures.OnFingerDragBegin += OnDragStart;
        FingerGestures.OnFingerUp += OnFingerUp;

        FingerGestures.OnPinchBegin += OnZoomStart;
        FingerGestures.OnPinchMove += OnZoom;
        FingerGestures.OnPinchEnd += OnZoomEnd;
    }

    // magic unity3d function: called when the script becomes disabled
    public void OnDisable()
    {
        FingerGestures.OnFingerDragBegin -= OnDragStart;
        FingerGestures.OnFingerUp -= OnFingerUp;

        FingerGestures.OnPinchBegin -= OnZoomStart;
        FingerGestures.OnPinchMove -= OnZoom;
        FingerGestures.OnPinchEnd -= OnZoomEnd;

        // Clears momentum so the camera does not resume gliding when the component is re-enabled.
        ResetDelta();
    }

    public void OnDragStart(int _fingerIndex, Vector2 _fingerPos, Vector2 _startPos)
    {
        AskForFocus();
    }

    void AskForFocus()
    {
        // Focus is requested only in overview; in any other camera state, drags and pinches move
        // nothing.
        if (camControl.IsInOverview())
            FocusManager.RequestFocus(this, FocusPriority.CameraMovement);
    }

    void ReleaseFocus()
    {
        // The focus manager is told only if focus is actually held, but isActive is reset either
        // way.
        if (isActive)
            FocusManager.ReleaseFocus(this);

        isActive = false;
    }

    public void OnGetFocus()
    {
        isActive = true;
    }

    public void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        EndDrag();
    }

	// magic unity3d function: called before rendering each frame
	public void Update()
	{
	    if(isActive == false)
        {
            float ref_speed = 30;
            // This normalizes decay to a 30 fps frame: at 30 fps with time scale 1, refTime is 1
            // and f is 0.9, so 90% of the delta is kept each frame; at 60 fps, refTime is 0.5 and
            // f is 0.95.
            float refTime = Time.deltaTime * ref_speed * Time.timeScale;

            // move faster if speed is higher
            float f =  1 - (1-fadeoutIntensity) * refTime;

            lastDelta = lastDelta * f;

            // Squared lengths are compared, so the threshold is minMovement itself; below it,
            // momentum stops completely.
            if(lastDelta.sqrMagnitude < minMovement * minMovement)
            {
                lastDelta = Vector3.zero;
                return;
            }

            ApplyDelta(lastDelta);

            return;
        }

        Vector2 delta = GetMovementDelta();
        delta *= -moveSensitivity;

        // With the defaults, the factor is 0.2 at minHeight and 1.2 at maxHeight, so drags cover
        // more ground when zoomed out.
        delta *= GetZoomPercent() + zoomMovementScale;

        // The delta is treated as a screen point, which gives it as a fraction of the camera's
        // pixel size.
        Vector3 world_delta = Camera.main.ScreenToViewportPoint(delta);

	    // Swap axis
        world_delta.z = world_delta.y;
        // Screen y becomes world z, and the vertical axis carries the pinch zoom.
        world_delta.y = zoom;
        zoom = 0;

        // Returning here leaves lastDelta unchanged, so a finger held still keeps the earlier move
        // as momentum.
        if(world_delta == Vector3.zero)
            return;

        Quaternion rotation = Quaternion.identity;

        Vector3 euler = rotation.eulerAngles;
        // Only the camera's yaw is used, so drags move over the horizontal plane relative to the
        // view direction and ignore pitch.
        euler.y = Camera.main.gameObject.transform.rotation.eulerAngles.y;

        rotation.eulerAngles = euler;

        world_delta = rotation * world_delta;

        lastDelta = world_delta;

        ApplyDelta(world_delta);
    }

    void ApplyDelta(Vector3 _delta)
    {
        
        if(cameraArea == null || camControl.moveTarget == null)
        {
            return;
        }

        Transform trans = camControl.moveTarget.gameObject.transform;

        // prevent the camera from moving out of the scene
        trans.Translate(_delta);
        // Translate uses the target's own axes; the result is then pulled into the box and finally
        // clamped in height.
        trans.position = cameraArea.ClosestPointOnBounds(trans.position);
        Vector3 pos = trans.position;

        pos.y = Mathf.Clamp(pos.y, minHeight, maxHeight);

        trans.position = pos;
    }

    // return the swipe delta of the current update frame
    Vector2 GetMovementDelta()
    {
        // A held mouse button takes precedence; otherwise the first touch that has not ended or
        // been cancelled is used.
        if(Input.GetMouseButton(0))
        {
            return GetDelta((int)Input.mousePosition.x, (int)Input.mousePosition.y);
        }
        else
        {
            foreach(Touch t in Input.touches)
            {
                if(t.phase != TouchPhase.Canceled && t.phase != TouchPhase.Ended)
                {
                    return GetDelta((int)t.position.x, (int)t.position.y);
                }
            }
        }

        return new Vector2(0,0);
    }
    
    Vector2 GetDelta(int newx, int newy)
    {
        Vector2 newVector = new Vector2(newx, newy);
        
        if(oldPos.x == -1 && oldPos.y == -1)
        {
            oldPos = newVector;
            return new Vector2(0,0);
         }
            
        Vector2 change = newVector - oldPos;
        oldPos = newVector;
            
        return change;
    }

    void OnZoomStart(Vector2 _fingerPos1, Vector2 _fingerPos2)
    {
        AskForFocus();
    }

    void OnZoom(Vector2 _fingerPos1, Vector2 _fingerPos2, float _delta)
    {
        if(isActive == false)
        {
            zoom = 0;
            return;
        }

        // The pinch delta is divided by screen width and negated; for example, 100 px on a 1024 px
        // screen with sensitivity 4 gives about -0.39.
        zoom = ((-_delta) / Screen.width) * zoomSensitivity;
    }

    void OnZoomEnd(Vector2 _fingerPos1, Vector2 _fingerPos2)
    {
        ReleaseFocus();
        zoom = 0;
    }

    float GetZoomPercent()
    {
        Transform trans = camControl.moveTarget.gameObject.transform;

        // This is 0 at minHeight and 1 at maxHeight; positions outside that range give values
        // beyond 0..1.
        return (trans.position.y - minHeight) / (maxHeight - minHeight);
    }
}
