/*
 * Contract for a popup told which type, item and list element was clicked.
 */
using UnityEngine;

public interface IPurchasableListPopup
{
    void OnElementClicked(int _type, PurchasableItem _item, PurchasableListElement _element);
}
