using UnityEngine;

public class MoveToFinger : MonoBehaviour
{
    //Move object to finger pos
    private void OnEnable()
    {
        // register finger event (DOWN) handler
        FingerGestures.OnFingerDown += OnFingerDown;
    }
 
    private void OnDisable()
    {
        // unregister finger event (DOWN) handler
        FingerGestures.OnFingerDown -= OnFingerDown;
    }
 
    void OnFingerDown( int fingerIndex, Vector2 fingerPos )
    {
        // Convert 2D positions to 3D
        transform.position = GetWorldPos(fingerPos);
    }
 
    Vector3 GetWorldPos(Vector2 screenPos)
    {
        Camera c = Camera.main;
        // Depth is the z gap to the camera, so the object keeps its depth: camera at z -10 and
        // object at z 0 give 10.
        return c.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, Mathf.Abs(transform.position.z - c.transform.position.z)));
 	}
}
