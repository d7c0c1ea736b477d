/*
 * Moves the main camera onto this object's CameraTarget or away from it, using either the camera
 * control's faded transition or an instant snap. A faded deactivation returns to overview, while
 * an instant one snaps to the control's move target.
 */
using UnityEngine;

[RequireComponent(typeof(CameraTarget))]
public class FixedCamera : MonoBehaviour
{
    public FixedCamera()
    {
    }

    public void Activate(FixedCameraTransition _transition)
    {
        CameraControl control = Camera.main.gameObject.GetComponent<CameraControl>();

        // Any transition value other than these two does nothing.
        switch (_transition)
        {
            case FixedCameraTransition.Fade:
                control.SetTarget(gameObject);
                break;
            case FixedCameraTransition.NoFade:
                CameraTarget ctrg = gameObject.GetComponent<CameraTarget>();
                control.InstantlySetTarget(ctrg);
                break;
        }
    }
	
    public void Deactivate(FixedCameraTransition _transition)
    {
        CameraControl control = Camera.main.gameObject.GetComponent<CameraControl>();

        switch (_transition)
        {
            case FixedCameraTransition.Fade:
                control.Overview();
                break;
            case FixedCameraTransition.NoFade:
                control.InstantlySetTarget(control.moveTarget);
                break;
        }
    }
}
