using UnityEngine;

// stores information about a target and how to handle the way to it
// this is designed for manual targetting
public class TargetObject : MonoBehaviour
{
	// distance at which this is considered reached
	public float stopDistance;

	// the speed at which a "target follower" will move towards this target
	public float moveSpeed = 0.1f;
	
	// whether to apply the rotation of this object to the follower at the target position
	public bool useRotation;
	/// <summary>
	/// Euler angles, copied to the follower every frame while idling if useRotation is set.
	/// </summary>
	public Vector3 rotation;
	
	// when the follower reaches this target, it starts playing an animation.
	// this property defines the animation (should only play once, it is not looped)
	public string animQueueSetIdApproach;
	/// <summary>
	/// An empty In, Loop or Out id makes the follower skip that phase.
	/// </summary>
	public string animQueueSetIdIn;
	public string animQueueSetIdLoop;
	public string animQueueSetIdOut;
	
	// How often to loop the idle animation
	public int loopCount = 1;
}
