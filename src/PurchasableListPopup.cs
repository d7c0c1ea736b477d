/*
 * Shows buyable items in a scrolling popup, where each item can be bought once with in-game money.
 * Awake reads the money and a bitmask of owned items from PlayerPrefs, under keys built from the
 * GameObject's name, and keeps the inspector values when no key exists. Start gives each item its
 * bit and creates one element per item. Every purchase saves both values and sets up all elements
 * again, so prices and owned marks refresh.
 */
using UnityEngine;

public class PurchasableListPopup : ScrollableList, IPurchasableListPopup
{
    public PurchasableListElement elementPrefab;
    public PurchasableItem[] items;
    public int type;
    public int money;
    public int ownedFlags;

    protected override void Awake()
    {
        base.Awake();
        money = PlayerPrefs.GetInt(gameObject.name + "_money", money);
        ownedFlags = PlayerPrefs.GetInt(gameObject.name + "_owned", ownedFlags);
    }

    protected void Start()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].bitFlag = i;
            AddElement(elementPrefab);
        }
        SetupElements();
    }

    void SetupElements()
    {
        for (int i = 0; i < items.Length; i++)
            ((PurchasableListElement)buttons[i]).Setup(type, items[i], IsOwned(items[i]), money, false);
    }

    bool IsOwned(PurchasableItem _item)
    {
        // Item i is owned when bit i is set, so ownedFlags 5 marks items 0 and 2.
        return (ownedFlags & (1 << _item.bitFlag)) != 0;
    }

    public void OnElementClicked(int _type, PurchasableItem _item, PurchasableListElement _element)
    {
        if (IsOwned(_item))
        {
            Debug.Log("item already owned: " + _item.locaId);
            return;
        }
        if (money < _item.price)
        {
            Debug.Log("not enough money for: " + _item.locaId);
            return;
        }

        money -= _item.price;
        ownedFlags |= 1 << _item.bitFlag;
        PlayerPrefs.SetInt(gameObject.name + "_money", money);
        PlayerPrefs.SetInt(gameObject.name + "_owned", ownedFlags);
        PlayerPrefs.Save();
        SetupElements();
    }
}
