using UnityEngine;

// Quick impulse follow direction (like a quadrocopter ;-)
[RequireComponent(typeof(Rigidbody))]
public class FingerForce : MonoBehaviour, IFocusHandler
{
	/// <summary>
	/// Horizontal plane through the origin that drag positions are projected onto.
	/// </summary>
	private static Plane plane = new Plane(Vector3.up, Vector3.zero);

	public GameObject forceTarget;

	// Base force intensity.
	public float intensity = 6.0f;

	// The target position.
	private Vector3 targetPos = new Vector3();

	// The rigidbody attached to this object.
	private Rigidbody rb;

	// Whether this object has the focus.
	private bool hasFocus;

	public void Awake()
	{
		rb = rigidbody;
	}

	public void LateUpdate()
	{
		if (hasFocus)
		{
			// Force grows with distance, e.g. 2 units away with intensity 6 gives 12, so the pull
			// weakens near the target.
			Vector3 dir = targetPos - transform.position;
			rb.AddForce(dir * intensity);
		}
	}

	public void OnEnable()
	{
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerUp += OnFingerUp;
		FingerGestures.OnFingerDragMove += OnDragMove;
		FingerGestures.OnFingerDragEnd += OnDragEnd;
	}

	public void OnDisable()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerUp -= OnFingerUp;
		FingerGestures.OnFingerDragMove -= OnDragMove;
		FingerGestures.OnFingerDragEnd -= OnDragEnd;
	}

	/// <summary>
	/// Check interactive object.
	/// </summary>
	/// <param name='_fingerIndex'>
	/// _finger index.
	/// </param>
	/// <param name='_fingerPos'>
	/// _finger position.
	/// </param>
	public void OnFingerDown(int _fingerIndex, Vector2 _fingerPos)
	{
		GameObject downObject = ClickRayCast.GetDownObject();
		// Focus is requested only when the touched object is this one.
		bool isMe = downObject == gameObject;

		if (isMe)
		{
			print("clicked fingerforce mesh: " + gameObject);

			FocusManager.RequestFocus(this, FocusPriority.InteractiveObject);
		}
	}

	public void OnGetFocus()
	{
		hasFocus = true;
		// Starting at the current position avoids a pull before the first drag move.
		targetPos = transform.position;
	}

	public void OnDragMove(int _fingerIndex, Vector2 _fingerPos, Vector2 _delta)
	{
		if (!hasFocus)
		{
			return;
		}

		Ray clickRay = Camera.main.ScreenPointToRay(new Vector3(_fingerPos.x, _fingerPos.y, 0));

		float hitPos = 100.0f;

		plane.Raycast(clickRay, out hitPos);

		targetPos = clickRay.GetPoint(hitPos);

		// forceTarget must be assigned, because it mirrors every drag position.
		forceTarget.transform.position = targetPos;
	}

	public void OnDragEnd(int _fingerIndex, Vector2 _fingerPos)
	{
		// Releases on any drag end or finger up, whichever finger it was.
		ReleaseFocus();
	}

	public void OnFingerUp(int _fingerIndex, Vector2 _fingerPos, float _timeHeldDown)
	{
		ReleaseFocus();
	}

	public void OnDestroy()
	{
		ReleaseFocus();
	}

	public void ReleaseFocus()
	{
		// The guard lets this be called repeatedly without releasing focus twice.
		if (hasFocus)
		{
			hasFocus = false;

			FocusManager.ReleaseFocus(this);
		}
	}
}
