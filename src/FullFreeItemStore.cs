/*
 * Adds an ItemStore to this object, gives it the full item list and billing key, then removes
 * itself and starts the store.
 */
using UnityEngine;
using System.Collections.Generic;

public class FullFreeItemStore : MonoBehaviour 
{
	public List<GameObject> AvailableItemsFree;
	public List<GameObject> AvailableItemsFull;
	public string googleBillingPublicKeyFree;
	public string googleBillingPublicKeyFull;

	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected void Awake()
	{
		ItemStore store = gameObject.AddComponent<ItemStore>();
		store.AvailableItems = AvailableItemsFull;
		store.googleBillingPublicKey = googleBillingPublicKeyFull;
		if(string.IsNullOrEmpty(store.googleBillingPublicKey))
		{
			Debug.LogError("googleBillingPublicKey is not set correctly! (inapp purchases will fail!)");
		}
		// Removes only this component; the added store stays on the object.
		Destroy (this);
		store.Init();
	}
}
