/*
 * Setup stores the item data and derives a purchase state from ownership and money. It then calls
 * Populate, which shows only the widgets for that state and fills the icon, price and texts. A
 * click hands the element to the popup found in the scene.
 */
using UnityEngine;

/// general element for displaying purchaseable items
public class PurchasableListElement : ScrollableListElement
{
	public UITextField nameText;
	public UITextField descriptionText;
	public UITextField starsText; // stars for buying something
	
	public UITexture iconNew;
	public UITexture iconStar;
	public UITexture bgDefault;
	public UITexture iconStarFulfilled; // star next to starsText
	public UITexture icon;
	
	public UIButton bgFulfilled;
	public UITexture iconCheckbox; // appears when already got sth
	public UITexture bgCompleted; // appears when already got sth
	
	private PurchasableItem item;
	private PurchaseState state;
	
	private bool isNew;
	
	private int type;

	/// <summary>
	/// Populate reads both item and state, so Setup must run before it.
	/// </summary>
	public virtual void Setup(int _type, PurchasableItem _item, bool _alreadyOwnsItem, int _money, bool _isNew)
	{
		type = _type;
		item = _item;
		isNew = _isNew;
		
		state = GetState(_alreadyOwnsItem, _money);
		
		Populate();
	}
	
	protected enum PurchaseState
	{
		NotEnoughMoney,
		Enabled,
		Purchased
	}
	
	/// <summary>
	/// Ownership takes priority over money. For a price of 50, money 30 gives NotEnoughMoney, money
	/// 50 gives Enabled because the check is &gt;=, and owning the item gives Purchased whatever
	/// the money.
	/// </summary>
	protected PurchaseState GetState(bool _alreadyOwnsItem, int _money)
	{
		bool canAfford = _money >= item.price;
		
		PurchaseState state;
		
		if (_alreadyOwnsItem)
		{
			state = PurchaseState.Purchased;
		}
		else if (canAfford)
		{
			state = PurchaseState.Enabled;
		}
		else
		{
			state = PurchaseState.NotEnoughMoney;
		}
		return state;
	}
	
	public override void Populate()
	{
		ApplyState(state);
		
		SetData(item.price, item.icon, item.locaId, item.descrId, item.locaNumber);
	}

	/// <summary>
	/// The offset goes to the UIElement on the same GameObject.
	/// </summary>
	public override void SetOffset(Vector2 _offset)
	{
		GetComponent<UIElement>().offset = _offset;
	}
	
	/// <summary>
	/// When the element is active, its whole subtree is switched off and only the root is turned
	/// back on. As a result, only the state's widgets and those SetData enables are shown. If the
	/// element is inactive, nothing is hidden first.
	/// </summary>
	protected void ApplyState(PurchaseState _state)
	{
		if (this.gameObject.activeInHierarchy)
		{
			Utils.SetActiveRecursively(this.gameObject, false);
			this.gameObject.SetActive(true);
		}
		
		switch (_state)
		{
		case PurchaseState.NotEnoughMoney:
			bgDefault.gameObject.SetActive(true);
			iconStar.gameObject.SetActive(true);
			starsText.gameObject.SetActive(true);
			break;
		case PurchaseState.Enabled:
			bgFulfilled.gameObject.SetActive(true);
			iconStarFulfilled.gameObject.SetActive(true);
			starsText.gameObject.SetActive(true);
			break;
		case PurchaseState.Purchased:
			bgCompleted.gameObject.SetActive(true);
			iconCheckbox.gameObject.SetActive(true);
			break;
		}
	}
	
	/// <summary>
	/// Relies on ApplyState having run first: the price is written only when starsText is active,
	/// which holds for the NotEnoughMoney and Enabled states.
	/// </summary>
	protected void SetData(int _price, Texture2D _icon, string _nameLocaId, string _descriptionLocaId, int _locaNumber)
	{  
	    // star number
        if (starsText.gameObject.activeSelf)
        {
            starsText.SetText(_price.ToString());
        }

        // item icon
        icon.gameObject.SetActive(true);
        icon.texture = _icon;

        // item name
        nameText.gameObject.SetActive(true);
        descriptionText.gameObject.SetActive(true);
        // With an empty or null description id, the description field keeps its previous text.
        if (!string.IsNullOrEmpty(_descriptionLocaId))
        {
            descriptionText.SetLocalizedText( _descriptionLocaId);
        }

        // new signalizer
        iconNew.gameObject.SetActive(isNew);

        // name, with roman item number
		string itemNameAndCounter = LocaManager.GetString(_nameLocaId);
		// Values 1 to 7 append a Roman numeral, so a name X with 3 becomes "X III". Any other
		// value, including 0, leaves the name unchanged.
		switch (_locaNumber)
		{
			case 1: itemNameAndCounter += " I"; break;
			case 2: itemNameAndCounter += " II"; break;
			case 3: itemNameAndCounter += " III"; break;
			case 4: itemNameAndCounter += " IV"; break;
			case 5: itemNameAndCounter += " V"; break;
			case 6: itemNameAndCounter += " VI"; break;
			case 7: itemNameAndCounter += " VII"; break;
		}
		nameText.SetText(itemNameAndCounter);
	}
	

	
	public void OnClicked(EventInfo _info)
	{
		Debug.Log("clicked purchasable element");
		// Expects the ScrollableList found in the scene to implement IPurchasableListPopup.
		IPurchasableListPopup guiHandler = (IPurchasableListPopup) FindObjectOfType(typeof(ScrollableList));
		guiHandler.OnElementClicked(type, item, this);
	}
}
