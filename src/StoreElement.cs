/*
 * Shows one store product as a list row whose buy button is refreshed every frame from the store's
 * purchase counts. A click starts a purchase, and the static completion callback clears that row's
 * pending flag.
 */
using UnityEngine;

public class StoreElement : ScrollableListElement {
	public UITexture icon;
	public UIButton buyButton;
	public UITextField descriptionText;
	public UITexture purchasedIcon;
	
	StoreItemComponent item;
	/// <summary>
	/// Shared by all rows and looked up once, by the first Setup call.
	/// </summary>
	static ItemStore itemStore;
	bool purchaseInProgress = false;
	
	public void Setup(StoreItemComponent _item) 
	{
		// get cached item store reference
		if (itemStore == null)
		{
			itemStore = GameObject.FindObjectOfType(typeof(ItemStore)) as ItemStore;
		}

		item = _item;
		Populate();
	}
	
	public override void Populate() 
	{
		icon.texture = item.Icon;
		descriptionText.SetLocalizedText(item.DescriptionLocaId);
		UpdateBuyButton();
	}
	
	/// <summary>
    /// updates the "buy" button depending on the products state.
    /// </summary>
	private void UpdateBuyButton()
	{
        // Any positive amount counts as bought, so the buy button is hidden and the purchased icon
        // shown.
        bool alreadyPurchased = itemStore.GetProductAmount(item.ProductId) > 0;
		Utils.SetActiveRecursively( buyButton.gameObject, !alreadyPurchased );
		Utils.SetActiveRecursively( purchasedIcon.gameObject, alreadyPurchased );
		if (alreadyPurchased)
		{
			return;
		}
		// Invalid items and pending purchases show animated dots instead of a price.
		if (!item.IsValid || purchaseInProgress)
		{
			buyButton.SetState(ButtonState.Disabled);
			buyButton.SetText(GetDots());
		}
		else if (buyButton.GetState() != ButtonState.Pressed)
		{
			// Skipped while the button is pressed, so its pressed state is not reset to idle.
			buyButton.SetState(ButtonState.Idle);
			string label = LocaManager.GetString(item.priceLocaId);
			buyButton.SetText(label);
		}
	}
	
	public override void  SetOffset(Vector2 _offset) 
	{
		GetComponent<UIElement>().offset = _offset;
	}
	
	/// <summary>
    /// triggered by the button.
    /// </summary>
    /// <param name="_info"></param>
	public void OnClicked(EventInfo _info) 
	{
		Debug.Log("buy item: " + item.NameLocaId);
        itemStore.PurchaseItem( item.ProductId, OnPurchaseComplete );
		purchaseInProgress = true;
	}

    /// <summary>
    /// called when a purchasement was completed.
    /// </summary>
    static void OnPurchaseComplete(string _productId, bool _valid)
    {
        Debug.Log("completed purchase: " + _productId + " valid:" + _valid);

		// The callback is static, so it scans all rows and refreshes only the first one with a
		// matching product id.
		StoreElement[] elements = GameObject.FindObjectsOfType(typeof(StoreElement)) as StoreElement[];
		for (int i = 0; i < elements.Length; ++i) {
			if (elements[i].item.ProductId == _productId) {
				Debug.Log("purchase button updated!");
				elements[i].purchaseInProgress = false;
				elements[i].UpdateBuyButton();
				break;
			}
		}
		ShopReadCounter.UpdateCounter();
    }
    
    /// <summary>
    /// updates the button texture until the purchasement is complete and/or validated.
    /// </summary>
	protected void Update()
    {
        UpdateBuyButton();
    }

	static string GetDots()
	{
		// Cycles from one to four dots, changing every half second. At Time.time 1.7, (int)3.4 is
		// 3 and 3 % 4 is 3, which gives four dots.
		int dotCount = 1 + ((int)(Time.time * 2))%4;
		string dots = string.Empty;
		for (int i = 0; i < dotCount; ++i)
		{
			dots += ".";
		}
		return dots;
	}
}
