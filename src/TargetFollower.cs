using UnityEngine;

[RequireComponent(typeof(AnimationQueue))]
public class TargetFollower : MonoBehaviour
{
	public bool DEBUG = false;
	
	public bool moveOnPlane = false;
	
	[SerializeField]
	private TargetObject m_target;
	/// <summary>
	/// A non-null value remembers the previous target and requests Approaching. Null resets to
	/// WaitingForTarget and leaves lastTarget untouched.
	/// </summary>
	public TargetObject target
	{
		get { return m_target; }
		
		set 
		{
			if (value != null)
			{
				m_lastTarget = m_target;
				m_target = value;
				if (DEBUG) {Debug.Log("setting target: " + m_target);}
				RequestStateChange(FollowerState.Approaching);
			}
			else
			{
				if (DEBUG) {Debug.Log("setting target to NULL");}
				Reset();
			}
		}
	}
	
	private TargetObject m_lastTarget;
	public TargetObject lastTarget
	{
		get { return m_lastTarget; }
	}
	
	[HideInInspector]
	private AnimationQueue anim;
	
	/// <summary>
	/// Requested states take effect in Update through ApplyState, which can hold them back until
	/// the current animation completes.
	/// </summary>
	private FollowerState state = FollowerState.WaitingForTarget;
	private FollowerState nextState = FollowerState.WaitingForTarget;
	
	public void Start()
	{
		if (target != null)
		{
			transform.LookAt(target.gameObject.transform);
		}
		anim = GetComponent<AnimationQueue>();
	}
	
	public void Update()
	{
		if (state != nextState)
		{
			ApplyState();
		}

		// The approach animation is queued again each time it completes, so it loops until another
		// state is applied.
		if (state == FollowerState.Approaching && anim.IsAnimationComplete())
		{
			// approach loops
            anim.ClearQueue();
            anim.StopAnimation();
            anim.QueueAnimationSet(target.animQueueSetIdApproach);
		}
		
		if (state == FollowerState.Approaching)
		{
			FollowTarget();
		}
		
		if (state == FollowerState.IdleIn || state == FollowerState.IdleLoop)
		{
			if (target != null && target.useRotation) // this is dirty (it sets it every frame)
			{
				if (DEBUG) {Debug.Log(transform.eulerAngles + "->" + target.rotation);}
				transform.eulerAngles = target.rotation;
			}
		}
	}
	
	/// <summary>
	/// Only clears the state machine and leaves queued animations alone.
	/// </summary>
	public void Reset()
	{
		state = FollowerState.WaitingForTarget;
		nextState = FollowerState.WaitingForTarget;
	}
	
	private void RequestStateChange(FollowerState _newState)
	{
		nextState = _newState;
	}
	
	// advance to next state
	private void ApplyState()
	{
		bool overruleComplete = false;
		
		// while an approach animaton is waiting to be continued forcefully
		if (nextState != state && state == FollowerState.Approaching)
		{
			anim.SkipAnimation();
			overruleComplete = true;
		}
		
		// if we are about to approach but already are at the target, skip directly to the idle loop
		if (nextState == FollowerState.Approaching && IsAtTarget())
		{
			state = FollowerState.IdleIn;
			nextState = FollowerState.IdleLoop;
			ApplyState();
			return;
		}
		
		bool currentAnimComplete = anim.IsAnimationComplete();
		
		if (!currentAnimComplete && !overruleComplete)
		{
			return;
		}
		
		if (DEBUG) {Debug.Log("applying follower state: " + state + " -> " + nextState);}
		
		FollowerState appliedState = nextState;
		
		switch (appliedState)
		{
			
		case FollowerState.Approaching:
			anim.QueueAnimationSet(target.animQueueSetIdApproach);
			break;

		// playes once, then goes to loop. If empty, directly goes to loop
		case FollowerState.IdleIn: 
			// IdleIn is accepted only from Approaching. Otherwise the request stays pending.
			if (state != FollowerState.Approaching)
			{
				return;
			}

			if (target.animQueueSetIdIn == string.Empty)
			{
				// Set before the recursion so the IdleLoop case sees IdleIn as the current state.
				state = FollowerState.IdleIn; // early, because next ApplyState may call us again
				nextState = FollowerState.IdleLoop;
				ApplyState();
				return;
			}
			
			anim.QueueAnimationSet(target.animQueueSetIdIn);
			nextState = FollowerState.IdleLoop;
			break;

		// playes then gives back, then goes to out
		case FollowerState.IdleLoop:

			if (state != FollowerState.IdleIn)
			{
				Debug.LogWarning("can only go to idle-loop from idle-in");
				return;
			}

			if (target.animQueueSetIdLoop == string.Empty)
			{
				nextState = FollowerState.WaitingForTarget;
				ApplyState();
				return;
			}
			
			QueueLoopAni();
			nextState = FollowerState.IdleOut;
			break;

		// then goes to WaitingForTarget

		// if animation empty,instantly goes to WaitingForTarget
		case FollowerState.IdleOut:
			if (state != FollowerState.IdleLoop)
			{
				Debug.LogWarning("not in loop state (cannot enter idle-out state)");
				return;
			}
			if (target.animQueueSetIdOut == string.Empty)
			{
				nextState = FollowerState.WaitingForTarget;
				ApplyState();
				return;
			}
			anim.QueueAnimationSet(target.animQueueSetIdOut);
			nextState = FollowerState.WaitingForTarget;
			break;
		case FollowerState.WaitingForTarget:
			// nothing to do: this is as far as we can ever get
			break;
		}
		// nextState may already point to the following step, so the next Update continues the
		// chain.
		state = appliedState;
	} // apply state
	
	private void FollowTarget()
	{
		if (target == null || !target.gameObject.activeInHierarchy)
		{
			Debug.LogWarning("no target to follow");
			return;
		}
		
		if (IsAtTarget())
		{
			if (DEBUG) {print("reached target");}
			RequestStateChange(FollowerState.IdleIn);
		}
		else
		{
			// only rotate around the vertical axis
			transform.LookAt(target.gameObject.transform);
			// Only yaw is kept, so the follower never tilts toward a higher or lower target.
			Vector3 euler = transform.eulerAngles;
			euler.x = 0;
			euler.z = 0;
			transform.eulerAngles = euler;

			// just move the object a little closer so we don’t need RigidBody and kinematic hack
			Vector3 targetPos = target.gameObject.transform.position;
			if (moveOnPlane)
			{
				targetPos.y = transform.position.y;
			}
			
			// scale the speed by time
			Vector3 newPos = Vector3.MoveTowards(transform.position, targetPos, target.moveSpeed * Time.deltaTime * 30);
			SetPos(newPos);
		}
	} // follow target
	
	private void SetPos(Vector3 pos)
	{
		if (moveOnPlane)
		{
			pos.y = transform.position.y;
		}
		transform.position = pos;
	}
	
	public void TeleportNow()
	{
		// Turns toward the target before snapping onto it.
		FollowTarget();
		SetPos(target.gameObject.transform.position);
		RequestStateChange(FollowerState.IdleIn);
	}
	
	public bool NeedsNewTarget()
	{
		// True only when idle with no change pending.
		return state == FollowerState.WaitingForTarget && state == nextState;
	}
	
	public bool IsAtTarget()
	{
		Vector3 targetPos = target.gameObject.transform.position;
		if (moveOnPlane)
		{
			targetPos.y = transform.position.y;
		}
		float dist = Vector3.Distance(targetPos, transform.position);
		
		if (DEBUG) {Debug.Log(dist);}
		
		// Inclusive, so a stopDistance of 0 needs an exact hit.
		return dist <= target.stopDistance;
	}

	private void QueueLoopAni()
	{
		// A loopCount of zero or less queues nothing.
		for (int i = 0; i < target.loopCount; i++)
		{
			anim.QueueAnimationSet(target.animQueueSetIdLoop);
		}
	}
}
