#define ITEM_STORE_MOCKED

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ItemStoreInterface;
using System.Text;
using System.Security.Cryptography;
using System.IO;


public class ItemStore : MonoBehaviour 
{
	// ------------------------------- CONSTANTS --------------------------------------------
    static char[] MESSAGE_SEPARATOR = new char[] { ';' };
    static string ITEMSTORE_SAVE = "ItemStore";
	static string ITEMSTORE_KEY = "ItemStoreKey";
	static int ITEMSTORE_KEY_LENGTH = 32;
	static string ASCIIList = "abcdefghijklmnopqrstuvwxyz01234567890";
		
	public bool ENCRYPTION = true;					// should the player prefs save be encrypted?
	public bool isOnline = false;
	
	public bool IsPurchasePossible { get { return bCanPurchase; } }
		
	public string googleBillingPublicKey = null;

	// ---------------------------- MEMBER VARIABLES -----------------------------------------
	ItemStoreConnection itemStoreConnection = null;   // will store the API connection object instance
    bool bCanPurchase = false;                      // if true, user can purchase IAP items
    public List<GameObject> AvailableItems;         // the item store references are loaded in from this list of prefabs
    Dictionary<string, StoreItemComponent> storeItems = null;    // all valid item store references (verified by ItemStore SDK) will be cached here
    Stack<string> itemsToValidate = null;
    bool validationSent = false;
    Dictionary<string, OnPurchaseComplete> purchaseCallbacks = null;    // all pending purchase calls will be cached with a reference to their callback here
    OnRestoreComplete onRestoreComplete = null;
    Dictionary<string, int> purchasedProducts = null;   // amount of purchased products (only includes consumable products)
	bool initialized = false;
	private static Dictionary<string, int> bk;

	// -------------------------------------------------------------------------------------
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()							// intentionally defined in Awake() lifecycle method, so that it's possible to create and initialize an instance directly using Init()
	{
		Debug.Log("disabling item store");
		enabled = false;		// default state of the ItemStore has to be DISABLED, activate it when requested.
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected void Start() {
		StartCoroutine( UpdateIsOnline() );
		Init();
	}
	
	public void Init()
	{
		if (initialized)
		{
			return;
		}
		
		initialized = true;

		bCanPurchase = false;   // tells wether purchases are possible at all or not... (depends on platform compatibility, and connection to store service)

        purchaseCallbacks = new Dictionary<string, OnPurchaseComplete>();
        purchasedProducts = new Dictionary<string, int>();
		
        storeItems = new Dictionary<string, StoreItemComponent>();
        for (int i = 0; i < AvailableItems.Count; ++i)      // initialize all item store references (will throw warning errors in the editor -> they're only visible in the scene heirarchy)
        {
            StoreItemComponent itemComp = AvailableItems[i].GetComponent<StoreItemComponent>();
            if (itemComp != null)
            {
                itemComp.InitForStore();
                storeItems.Add(itemComp.ProductId, itemComp);
            }
        }

        bool bValidate = true;    // determines wether the items received from store should be validated or not
		bValidate = false; // since we are CURRENTLY ( as of r3sdk 9.0.6 ) not using the validation methods of r3sdk, we do NOT want to validate the items received from store
		if(Application.isEditor)
		{
			Debug.LogWarning("ItemStore: running in Editor, no real payment available");
			bCanPurchase = true;
		}
		else
		{
				itemStoreConnection = new ItemStoreConnection(this.name);
		}
        if (bValidate)
        {
            if (storeItems.Count > 0)
            {
                itemsToValidate = new Stack<string>();
                foreach (KeyValuePair<string, StoreItemComponent> item in storeItems)
                {
                    itemsToValidate.Push(item.Key);
                }
                validationSent = false;
            }
        }
        else
        {
            // assume all items are valid per default, since their validation is disabled
            foreach (KeyValuePair<string, StoreItemComponent> item in storeItems)
            {
                item.Value.Validate();
            }
        }

		LoadProductIDs();
	}
	
    /// <summary>
    /// Periodic check wether the app is online or not.
    /// </summary>
    /// <returns></returns>
	IEnumerator UpdateIsOnline()
	{
		while(true)
		{
			NetworkReachability status = Application.internetReachability;
			isOnline = (status != NetworkReachability.NotReachable);
			yield return new WaitForSeconds (1f);
		}
	}
	
	void OnDestroy() {
		if(itemStoreConnection != null) {
			itemStoreConnection.Destroy ();
			itemStoreConnection = null;
		}
	}
    
	/// <summary>
    /// internal flag.
    /// </summary>
	public bool IsValidatingItems {
		get {
            return validationSent || itemsToValidate != null;
		}
	}
    
	/// <summary>
    /// gets a flag wether the user has already purchased anything.
    /// </summary>
	public bool HasPurchasedItems {
		get {
			return purchasedProducts.Count > 0;
		}
	}
			
	/// <summary>
	/// Restores the transactions.
	/// </summary>
	public void RestoreTransactions(OnRestoreComplete callback)
	{
        onRestoreComplete = callback;
		// Attempts to restore transactions that happened in the past
#if ITEM_STORE_MOCKED
		if(Application.isEditor)
		{
			StartCoroutine( DelayedRestore (UnityEngine.Random.Range(1f,3f)) );
			return;
		}
#endif
		
		itemStoreConnection.SetPublicKey(googleBillingPublicKey);
		itemStoreConnection.RestoreTransactions();
	}

	/// <summary>
	/// Purchases the item.
	/// </summary>
	/// <param name="productId">Product identifier</param>
	public bool PurchaseItem(string productId, OnPurchaseComplete callback)
	{
        if (purchaseCallbacks.ContainsKey(productId))
        {
            return false;
        }
        purchaseCallbacks.Add(productId, callback);
		// Debug
#if ITEM_STORE_MOCKED
		if(Application.isEditor)
		{
			StartCoroutine( DelayedPurchase(UnityEngine.Random.Range(1f,3f), productId) );
			return true;
		}
#endif
		
		itemStoreConnection.SetPublicKey(googleBillingPublicKey);
        itemStoreConnection.PurchaseItem(productId);
        return true;
	}

	/// <summary>
	/// Gets the available store items.
	/// </summary>
	/// <returns>The available item Ids.</returns>
	public IList<StoreItemComponent> GetAvailableProducts()
	{
        List<StoreItemComponent> validProducts = new List<StoreItemComponent>();
		foreach( KeyValuePair<string, StoreItemComponent> item in storeItems )
		{
            if (item.Value.IsValid)
            {
                validProducts.Add(item.Value);
            }
		}
        return validProducts;
	}

    /// <summary>
    /// Gets the available store items.
    /// </summary>
    /// <returns>The available item Ids.</returns>
    public IList<StoreItemComponent> GetAvailableProductsWithoutValidation()
    {
        if (storeItems == null)
        {
            Debug.LogError("GetAvailableProductsWithoutValidation ERROR: store not initialized yet!");
            return new List<StoreItemComponent>();
        }

        List<StoreItemComponent> validProducts = new List<StoreItemComponent>();
        foreach (KeyValuePair<string, StoreItemComponent> item in storeItems)
        {
            validProducts.Add(item.Value);
        }
        return validProducts;
    }

    /// <summary>
    /// Finds the product.
    /// </summary>
    /// <returns>The product, or <c>null</c> if it was not found.</returns>
    /// <param name="productId">Product identifier.</param>
    public StoreItemComponent FindProduct(string productId)
    {
        StoreItemComponent storeItem = null;
        if (!storeItems.TryGetValue(productId, out storeItem))
        {
            return null;
        }
        return storeItem;
    }

    /// <summary>
    /// Gets the amount of the given product id.
    /// </summary>
    /// <returns>The product amount.</returns>
    /// <param name="productId">Product identifier.</param>
    public int GetProductAmount(string productId)
    {
        int amount = 0;
        if (purchasedProducts.TryGetValue(productId, out amount))
        {
            return amount;
        }
        return 0;
    }
    
	/// <summary>
	/// Reduces the item amount.
	/// </summary>
	/// <param name='difference'>
	/// Amount.
	/// </param>
	public void OnReduceItemAmount(string productId, int difference)
	{
        if (difference >= 0)
        {
            return;
        }
		ChangeProductAmount(productId, difference);
        SaveProductChange();
	}
		
	// INERNAL CALLBACK API
	
    private void OnBillingSupported(string message) 
	{
        Debug.Log("OnBillingSupported: " + message);
        if ("true" == message)
        {
            bCanPurchase = true;
            Debug.Log("... billing is possible");
        }
        else
        {
            Debug.Log("... billing is NOT possible");
        }
    }
	
	/// <summary>
    /// invoked when the purchase state of a product changes
    /// </summary>
    /// <param name="message"></param>
	void OnPurchaseStateChanged(string message)
	{
        Debug.Log("OnPurchaseStateChanged: " + message);

        String[] args = message.Split(MESSAGE_SEPARATOR);
        string productId = args[1];
        StoreItemComponent storeItem = null;
        if (!storeItems.TryGetValue(productId, out storeItem))
        {
            Debug.LogError("product id does not exist in storeItems list:" + productId);
            purchaseCallbacks.Remove(productId);
            return;
        }

        OnPurchaseComplete callback = null;
        if (!purchaseCallbacks.TryGetValue(productId, out callback))
        {
            Debug.Log("callback does not exist in purchaseCallbacks list for productId:" + productId);
        }

        bool isSuccess = "PURCHASED" == args[0];
        if (isSuccess)  // successful purchase!
        {
            Debug.Log("purchasement successful: " + productId);
            if (callback != null)
            {
                Debug.Log("purchase SUCCESS: " + productId);
                ChangeProductAmount(productId, 1);
                SaveProductChange();
                callback(productId, true);
                purchaseCallbacks.Remove(productId);
                TrackItemPurchasement(productId);
            }
            else
            {
                Debug.Log("successful restore recognized: " + productId);
                OnRestoreTransactions(productId);   // native layers do not return multiple restored items in one message (per message one item).
            }
        }
        else    // purchase canceled due to error or user action
        {
            Debug.Log("purchasement not successful: " + productId);
            if (callback != null)
            {
                callback(productId, false);
                purchaseCallbacks.Remove(productId);
            }
        }
	}
	
    /// <summary>
    /// message handler for native item store to send the purchasement response.
    /// </summary>
    /// <param name="message"></param>
	void OnRequestPurchase(string message) {
        Debug.Log("OnRequestPurchase: " + message);
        try {
            String[] args = message.Split(MESSAGE_SEPARATOR);
            string billingResult = args[1];
            string productId = args[2];
            string payload = new string(MESSAGE_SEPARATOR);

            switch (billingResult)
            {
                case "RESULT_USER_CANCELED":
                    Debug.Log(string.Format("user canceled purchasement for productId: {0}", productId));
                    OnPurchaseStateChanged("CANCELED" + payload + productId);
                    break;
                case "RESULT_OK":
                    Debug.Log(string.Format("user purchased productId successfully: {0}", productId));
                    break;
                case "RESULT_DEVELOPER_ERROR":
                    Debug.LogError(string.Format("RESULT_DEVELOPER_ERROR was returned from billing system for product: {0}", productId));
                    OnPurchaseStateChanged("CANCELED" + payload + productId);
                    break;
                default:
                    Debug.LogWarning("unhandled message in OnRequestPurchase: " + billingResult + " NOTE: the callback will be removed! (this should not happen if the response was successful)");
                    purchaseCallbacks.Remove(productId);
                    break;
            }
            
        }
        catch(System.Exception e)
        {
            Debug.LogError("Error in ItemStore.OnRequestPurcahses: " + e);
        }
    }
	
	/// <summary>
    /// native layer reports the restored item.
    /// </summary>
    /// <param name="message"></param>
	void OnRestoreTransactions(string message)
	{
        Debug.Log("OnRestoreTransactions: " + message);
        String[] args = message.Split(MESSAGE_SEPARATOR);
        for (int i = 0; i < args.Length; ++i)
        {
            ChangeProductAmount(args[i], 1);   // + 1 because consumable items are removed after usage, in addition the store ITSELF might remove the amount from its inventory
        }
        SaveProductChange();
        if (onRestoreComplete != null)
        {
            onRestoreComplete(args);
        }
	}
	
    /// <summary>
    /// native layer reports an item to be validated. (currently no effect, since we do NOT use research in mobile stores)
    /// </summary>
    /// <param name="validStatus">Valid status.</param>
    void OnProductValidated(string validStatus) 
	{
        Debug.Log("OnProductValidated: " + validStatus);
        if (!string.IsNullOrEmpty(validStatus))
        {
            string _productId = null;
            StoreItemComponent storeItem = null;
            if (_productId != null && storeItems.TryGetValue(_productId, out storeItem))
            {
                storeItem.Validate();
            }
        }
        // go to next item in stack
        if (validationSent)
        {
            validationSent = false;
            if (itemsToValidate != null && itemsToValidate.Count == 0) {
                itemsToValidate = null;
            }
        }
    }
    
	/// <summary>
	/// Changes the product amount.
	/// </summary>
	/// <param name="productId">Product id.</param>
	/// <param name="difference">Amount.</param>
    void ChangeProductAmount(string productId, int difference)
    {
        StoreItemComponent storeItem = null;
        if (!storeItems.TryGetValue(productId, out storeItem))
        {
            return;
        }
        if (storeItem.Consumable == false)
        {
            if (difference > 0 && !purchasedProducts.ContainsKey(productId))
            {
                purchasedProducts.Add(productId, 1);   // product stays purchases forever (unless it's reseted!) non-consumable items cant accumulate (no doppelganger rule)
            }
            return;
        }
        // consumable item (amount of purchased products are internally accumulated -> consumable items can stack)
        int amount = 0;
        if (!purchasedProducts.TryGetValue(productId, out amount))
        {
            if (difference > 0)
            {
                purchasedProducts.Add(productId, difference);
            }
            return;
        }

        amount += difference;
        if (amount <= 0)
        {
            purchasedProducts.Remove(productId);
        }
        else
        {
            purchasedProducts[productId] = amount;
        }
    }

    /// <summary>
    /// tracks the product purchasement using FlurryIo & AdjustIo
    /// </summary>
    /// <param name="productId"></param>
    void TrackItemPurchasement(string productId)
    {
        StoreItemComponent storeItem = null;
        if (!storeItems.TryGetValue(productId, out storeItem))
        {
            Debug.LogError("purchased productId not found!");
            return;
        }
        
        try
        {
            FlurryHandler.LogEvent( "BuyInApp_" + productId);
			
			if (string.IsNullOrEmpty(storeItem.TrackingId))
			{
				Debug.LogError("AdjustIo tracking id is empty for productId:" + productId);
				return;
			}
			AdjustIoHandler.LogEvent(storeItem.TrackingId);
			string locaId = storeItem.priceLocaId;
			int revenue = int.Parse(locaId.Substring(locaId.Length - 1));
			AdjustIoHandler.TrackRevenue(revenue, storeItem.TrackingId);
        }
        catch (Exception e)
        {
            Debug.LogError("error tracking item purchasement: " + e.StackTrace);
        }
    }

    #region player pref handling
    /// <summary>
    /// loads the stored purchased product IDs.
    /// </summary>
    void LoadProductIDs()
    {
        if (!PlayerPrefs.HasKey(ITEMSTORE_SAVE) || !PlayerPrefs.HasKey(ITEMSTORE_KEY))
        {
            Debug.Log("no saved purchased products found in player prefs");
            return;
        }

        Debug.Log("loading saved products...");

        string valuesStr;
        if (ENCRYPTION)
        {
			string key = PlayerPrefs.GetString(ITEMSTORE_KEY);
			
			string encryptedValuesStr = PlayerPrefs.GetString(ITEMSTORE_SAVE);
			valuesStr = DecryptString(encryptedValuesStr, key);
        }
        else
        {
            valuesStr = PlayerPrefs.GetString(ITEMSTORE_SAVE);
        }

        Debug.Log("saved value: " + valuesStr);

        string[] splits = valuesStr.Split(new char[]{';'});
        int count = splits.Length / 2;
        for (int i=0; i<count; i++)
        {
            string storeId      = splits[i*2];
            int amount          = Int32.Parse(splits[i*2+1]);

            purchasedProducts.Add(storeId, amount);
            Debug.Log("Purchased: '" + storeId + "'" + " Amount: " + amount);
        }
    }
	
    /// <summary>
    /// stores the product IDs that have been purchased so far.
    /// </summary>
    void SaveProductChange()
    {
        if (!PlayerPrefs.HasKey(ITEMSTORE_KEY))
        {
			string rdmString = RandomString(ITEMSTORE_KEY_LENGTH);
            PlayerPrefs.SetString(ITEMSTORE_KEY, rdmString);
        }

        // save purchased product ids
        StringBuilder valueBuilder = new StringBuilder();
        foreach( KeyValuePair<string, int> value in purchasedProducts )
        {
            valueBuilder.Append( value.Key );
            valueBuilder.Append( ";" );
            valueBuilder.Append( value.Value.ToString() );
            valueBuilder.Append( ";" );
        }

        if (ENCRYPTION)
        {
			string key = PlayerPrefs.GetString(ITEMSTORE_KEY);
			
			string encryptedValuesStr = EncryptString(valueBuilder.ToString(), key);
            PlayerPrefs.SetString(ITEMSTORE_SAVE, encryptedValuesStr);
        }
        else
        {
            PlayerPrefs.SetString(ITEMSTORE_SAVE, valueBuilder.ToString());
        }
    }
	
	#endregion
	
	#region mocked methods
	
	IEnumerator DelayedValidation(float seconds, string productId)
	{
		Debug.Log("DelayedValidation: "+seconds + " for " + productId);
		yield return new WaitForSeconds(seconds);
		OnProductValidated(productId);
	}
	
	IEnumerator DelayedPurchase(float seconds, string productId)
	{
		Debug.Log("DelayedPurchase: "+seconds + " for " + productId);
		yield return new WaitForSeconds(seconds);
		OnPurchaseStateChanged("PURCHASED;" + productId);
	}
	
	IEnumerator DelayedRestore(float seconds)
	{
		Debug.Log("DelayedRestore: "+seconds);
		yield return new WaitForSeconds(seconds);
		OnRestoreTransactions(string.Empty);
	}
	
	#endregion

	#region utils
	private static string RandomString(long Length)
	{
		RandomNumberGenerator rdm = RandomNumberGenerator.Create();
	    StringBuilder sb = new StringBuilder();
		byte[] buffer = new byte[4];
	    for (long i = 0; i < Length; i++)
		{
			rdm.GetBytes(buffer);
			uint value = BitConverter.ToUInt32(buffer, 0);
			sb.Append(ASCIIList[(int)(value % (uint)(ASCIIList.Length-1))]);
		}
	    return sb.ToString();

	}

	/// <summary>
    /// encrypts the given clear text. (Note: this is NOT really secure on a crackers level, but can prove valuable for common players without hacking
    /// knowledge, so they dont just walk into the Google "Edit item store inventory" context menu and edit it just like that)
    /// </summary>
    /// <param name="ClearText"></param>
    /// <param name="strKey"></param>
    /// <returns></returns>
    string EncryptString(string ClearText, string strKey)
    {
		Debug.Log("Encrypting string: " + ClearText);
        byte[] clearBytes = Encoding.UTF8.GetBytes(ClearText);
		SymmetricAlgorithm rijn = SymmetricAlgorithm.Create();
        MemoryStream memoryStream = new MemoryStream();

		byte[] IV = Encoding.ASCII.GetBytes("ryojvlzmdalyglrj");                     //AES Initialization Vector
        byte[] rgbKey = Encoding.ASCII.GetBytes(strKey);
		Debug.Log("rijn: " + rijn);
        ICryptoTransform encryptor = rijn.CreateEncryptor(rgbKey, IV);

        CryptoStream cs = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

        cs.Write(clearBytes, 0, clearBytes.Length);
        cs.Close();

        return Convert.ToBase64String(memoryStream.ToArray());
    }

    string DecryptString(string EncryptedText, string strKey)
    {
        byte[] cipheredBytes = Convert.FromBase64String(EncryptedText);
        MemoryStream memoryStream = new MemoryStream();

        SymmetricAlgorithm rijn = SymmetricAlgorithm.Create();
		
		byte[] IV = Encoding.ASCII.GetBytes("ryojvlzmdalyglrj");            //AES Initialization Vector
        byte[] rgbKey = Encoding.ASCII.GetBytes(strKey);
		
		
		ICryptoTransform decryptor = rijn.CreateDecryptor( rgbKey, IV);
		
		CryptoStream cs = new CryptoStream( memoryStream, decryptor, CryptoStreamMode.Write);
		cs.Write( cipheredBytes, 0, cipheredBytes.Length );
		cs.Close();
		
        return Encoding.UTF8.GetString(memoryStream.ToArray());
    }
	
	
	#endregion
	
	// ------------------------------------------------------------ DELEGATES ----------------------------------------
	public delegate void OnPurchaseComplete(string productId, bool valid);
	public delegate void OnRestoreComplete(string[] productIds);
}
