/*
 * Each time the component is enabled, it forces its GameObject, or with applyToChildren the whole
 * subtree, to reallyActive. SetReallyActive stores and applies a new value.
 */
using UnityEngine;

public class StayInactive : MonoBehaviour
{
    public bool reallyActive = false;
    
    public bool applyToChildren = false;
	
    public void OnEnable()
    {
		if (applyToChildren)
		{
			Utils.SetActiveRecursively(gameObject, reallyActive);
		}
		else
		{
			gameObject.SetActive(reallyActive);
		}
	}
	
	public void SetReallyActive(bool _active)
	{
		reallyActive = _active;
		
		if (applyToChildren)
		{
			Utils.SetActiveRecursively(gameObject, _active);
		}
		else
		{
			gameObject.SetActive(_active);
		}
	}
}
