/*
 * Moves its object toward currentTarget's position and rotation in LateUpdate, blending from the
 * pose captured by SetTarget as t runs from 0 to 1. InstantlySetTarget sets t to 1 and applies the
 * pose at once, and Start does that with moveTarget unless currentTarget is already set. Each
 * constructor stores itself as the shared instance.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public CameraTarget moveTarget;
    public CameraTarget currentTarget;
    public float fadeSpeed = 1.5f; // transition fraction per second

    static CameraControl instance;
    CameraTarget lastTarget;
    Vector3 startPos;
    Quaternion startRot;
    float speed;
    float t = 1;

    public CameraControl()
    {
        instance = this;
    }

    public static CameraControl GetInstance()
    {
        return instance;
    }

    public void Start()
    {
        if (currentTarget == null)
            InstantlySetTarget(moveTarget);
    }

    /// <summary>
    /// _target must carry a CameraTarget. The speed is the new target's fadeSpeedTo if that isn't
    /// negative, else the current target's fadeSpeedFrom if that isn't negative, else fadeSpeed.
    /// </summary>
    public void SetTarget(GameObject _target)
    {
        CameraTarget target = _target.GetComponent<CameraTarget>();
        speed = fadeSpeed;
        if (target.fadeSpeedTo >= 0)
            speed = target.fadeSpeedTo;
        else if (currentTarget != null && currentTarget.fadeSpeedFrom >= 0)
            speed = currentTarget.fadeSpeedFrom;

        lastTarget = currentTarget;
        currentTarget = target;
        startPos = transform.position;
        startRot = transform.rotation;
        t = 0;
    }

    public void InstantlySetTarget(CameraTarget _target)
    {
        lastTarget = null;
        currentTarget = _target;
        t = 1;
        LateUpdate();
    }

    public void Overview()
    {
        SetTarget(moveTarget.gameObject);
    }

    public bool IsInOverview()
    {
        return currentTarget == moveTarget;
    }

    // 0 at a fixed target, 1 in overview, running with the transition
    public float GetOverviewFactor()
    {
        // Going from a fixed target to overview at t 0.4 gives Lerp(0, 1, 0.4) = 0.4, and the
        // reverse gives 0.6.
        float from = lastTarget == moveTarget ? 1 : 0;
        return Mathf.Lerp(from, IsInOverview() ? 1 : 0, t);
    }

    public void LateUpdate()
    {
        // With speed 1.5 and 0.1-second frames, t rises 0.15 a frame and reaches 1 on the seventh.
        t = Mathf.MoveTowards(t, 1, speed * Time.deltaTime);
        Quaternion rot = Quaternion.Euler(currentTarget.GetRotation());
        if (t < 1)
        {
            transform.position = Vector3.Lerp(startPos, currentTarget.GetPosition(), t);
            transform.rotation = Quaternion.Slerp(startRot, rot, t);
        }
        else
        {
            transform.position = currentTarget.GetPosition();
            transform.rotation = rot;
        }
    }
}
