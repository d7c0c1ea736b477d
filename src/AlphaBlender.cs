/*
 * Fades a mesh's material alpha every frame, either pulsing it back and forth between 0 and 1 or
 * deriving it from the main camera's squared distance to a child box collider's bounds. Once alpha
 * falls below a small threshold, the mesh renderer is hidden.
 */
using UnityEngine;

public class AlphaBlender : MonoBehaviour
{
	// Use this for initialization
	public void Start ()
	{
        mesh = (MeshRenderer)GetComponent(typeof(MeshRenderer));

	}
	
	// Update is called once per frame
	public void Update ()
	{
	    // For a mode other than these two, alpha keeps its value from the previous frame.
	    switch(mode)
        {
        case AlphaMode.Pulse:
	            alpha += pulseDelta * Time.timeScale;

            // When a step overshoots past 0 or 1, the direction flips and alpha is clamped back
            // into range, so it ping-pongs.
            if(alpha > 1 || alpha < 0)
            {
                pulseDelta *= -1;

                alpha = Mathf.Min(1, alpha);
                alpha = Mathf.Max(0, alpha);
            }
	        break;
	        case AlphaMode.CameraFade:
	            Vector3 pos = Camera.main.transform.position;
	            float dist = GetDistanceToBoundingBox(pos);
	            // Both bounds are squared distances: with 15 and 60, a squared distance of 37.5
	            // gives (37.5 - 15) / 45 = 0.5, and anything at or below 15 clamps to 0.
	            alpha = (dist - minSqDist) / (maxSqDist - minSqDist);

	            alpha = Mathf.Min(1, alpha);
	            alpha = Mathf.Max(0, alpha);
	            break;
        }

	    // Below minAlpha the renderer is switched off and the material colors are left untouched.
	    mesh.enabled = alpha >= minAlpha;
        if(alpha >= minAlpha)
        {
            ApplyAlpha(alpha);
        }
	}

    void ApplyAlpha(float _alpha)
    {
        if(renderer.materials.Length > 0)
        {
            for(int i = 0; i < renderer.materials.Length; i++)
            {
                Color c = renderer.materials[i].color;
                c.a = _alpha;

                renderer.materials[i].color = c;
            }
        }
        else
        {
            Color c = renderer.material.color;
            c.a = _alpha;

            renderer.material.color = c;
        }
    }

    float GetDistanceToBoundingBox(Vector3 _point)
    {
        BoxCollider col = (BoxCollider) gameObject.GetComponentInChildren(typeof(BoxCollider));
        if(col == null)
        {
            print ("alpha object has no box collider! we cant use the mesh bounding box here because the bbox is not considering scaling correctly");
            // Returning 0 lies below the default minSqDist, so the object clamps to alpha 0 and is
            // hidden.
            return 0;
        }

        return col.bounds.SqrDistance(_point);
    }

    public AlphaMode mode = AlphaMode.Pulse;
    public float minSqDist = 15;
    public float maxSqDist = 60;

    private MeshRenderer mesh;

    private float alpha = 1;
    private float pulseDelta = 0.01f;
    
    private float minAlpha = 0.01f;
}
