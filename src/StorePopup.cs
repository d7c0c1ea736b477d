/*
 * Fills a scrollable store list with one row per configured product. Once a second it shows an
 * offline message while the item store reports no connection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StorePopup : ScrollableList
{
	public ScrollableListElement elementPrefab;
	public UIElement messagePopup;
	
	ItemStore itemStore;
	
	protected void Start()
	{
		itemStore = GameObject.FindObjectOfType(typeof(ItemStore)) as ItemStore;
		// Enables the store, which disables itself in Awake.
		itemStore.enabled = true;
		// Takes every configured product, validated or not. Each row disables its buy button until
		// its item is valid.
		IList<StoreItemComponent> products = itemStore.GetAvailableProductsWithoutValidation();
		for (int i = 0; i < products.Count; ++i)
		{
			StoreElement element = AddElement(elementPrefab) as StoreElement;
			element.Setup( products[i] );
		}
        StartCoroutine(UpdateMessage());
	}
	
	public void RestoreTransactions(EventInfo _info)
	{
	    itemStore.RestoreTransactions(OnRestoreComplete);
	}
	
    /// <summary>
    /// Only logs the ids; rows pick up restored amounts on their next frame update.
    /// </summary>
    void OnRestoreComplete(string[] productIds)
    {
        for( int i = 0; i < productIds.Length; ++i )
        {
            Debug.Log("restored product: " + productIds[i]);
        }
    }
	
	IEnumerator UpdateMessage()
    {
        while (true)
        {
            bool showMessage = !itemStore.isOnline;
            Utils.SetActiveRecursively(messagePopup.gameObject, showMessage);
            if (showMessage)
            {
                UITextField text = messagePopup.GetComponentInChildren<UITextField>();
                text.SetLocalizedText("STORE_OFFLINE");
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
