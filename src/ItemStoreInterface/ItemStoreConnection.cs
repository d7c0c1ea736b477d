using UnityEngine;

namespace ItemStoreInterface
{
	public class ItemStoreConnection
	{
		private AndroidJavaObject itemStoreInterface;
		
		public ItemStoreConnection(string callbackObject) 
		{			
			if(string.IsNullOrEmpty(callbackObject))
			{
				// This only logs; construction still goes on.
				Debug.LogError("ItemStore: ItemStoreConnection callbackObject is null or empty");
			}
			Debug.Log("ItemStore: Android specific initialization");
			// The using blocks release the class and activity references; only itemStoreInterface
			// is kept, until Destroy.
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
                Debug.Log("ItemStore: Created AndroidJavaClass");
				using(AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
                    Debug.Log("ItemStore: Created AndroidJavaObject");
					Debug.Log("creating google itemstore... (if you are now getting a crash like 'accessed stale weak global reference', you have set the wrong define in the smcs, or the required store lib is missing)");
					// callbackObject names the GameObject that receives native replies; ItemStore
					// passes its own name, so its OnBillingSupported and OnPurchaseStateChanged
					// handlers get them.
					itemStoreInterface = new AndroidJavaObject("com.brinoza.tools.ItemStore", activity, callbackObject);
				}
			}
			if (itemStoreInterface != null) {
                Debug.Log("ItemStore: interface created, check for billing support");
                // The returned bool is ignored; ItemStore sets bCanPurchase only from its
                // OnBillingSupported message.
                itemStoreInterface.Call<bool> ("checkBillingSupport");
			}
            else
            {
                Debug.Log("ItemStore: failed to create interface");
            }
		}
        
		/// <summary>
		/// Destroys this instance.
		/// </summary>
		public void Destroy() {
			if (itemStoreInterface != null) {
				itemStoreInterface.Call("onDestroy");
				// After this, RestoreTransactions, PurchaseItem and SetPublicKey must not be
				// called.
				itemStoreInterface = null;
			}
		}
		
		/// <summary>
		/// Restores the transactions.
		/// </summary>
		public void RestoreTransactions() {
			itemStoreInterface.Call<bool> ("restorePurchasedItems");
		}
		
		/// <summary>
		/// Validates the product identifier.
		/// </summary>
		/// <param name='productId'>
		/// Product identifier.
		/// </param>
		public void ValidateProductId(string productId) {
		}

		/// <summary>
		/// Validates the product identifiers.
		/// </summary>
		/// <param name='productIds'>
		/// Product identifiers.
		/// </param>
		public void ValidateProductIds(string[] productIds) {
		}
		
		/// <summary>
		/// Purchases the item.
		/// </summary>
		/// <param name='productId'>
		/// Product identifier.
		/// </param>
		public void PurchaseItem(string productId) {
			itemStoreInterface.Call<bool> ("purchaseItem", productId, string.Empty);
		}

		/// <summary>
		/// Sets the public key.
		/// </summary>
		/// <param name='key'>
		/// Key.
		/// </param>
		public void SetPublicKey(string key) {
			itemStoreInterface.Call ("setPublicKey", key);
		}
	}
}
