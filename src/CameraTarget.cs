/*
 * Supplies the pose a camera should take for this object: the linked camera's position and euler
 * angles when one is set, otherwise the object's position plus offset and a fixed rotation.
 */
using UnityEngine;

public class CameraTarget : MonoBehaviour {

    public Camera targetCamera = null;
    public Vector3 rotation = new Vector3(30, 40, 0);
    public Vector3 offset = new Vector3(0,1,-1);
    public float fadeSpeedTo = -1;
    public float fadeSpeedFrom = -1;

    public Vector3 GetPosition()
    {
        if (targetCamera != null)
            return targetCamera.transform.position;

        return gameObject.transform.position + offset;
    }

    public Vector3 GetRotation()
    {
        if (targetCamera != null)
            return targetCamera.transform.eulerAngles;

        return rotation;
    }
}
