using UnityEngine;

/// helper class to assign unity scenegraph resources to tiems in xml
public class PurchasableItem : MonoBehaviour
{
	public string locaId;
	public string descrId;
	
	/// cost in hard currency
	public int price;
	public Texture2D icon;
	
	/// <summary>
	/// Only values 1 to 7 add a numeral. Any other value leaves the name unchanged.
	/// </summary>
	public int locaNumber; // hack to append roman I,II,.. to the name
	
	[HideInInspector]
	public int bitFlag; // contains the bit number for this item. depends on array order. generated at runtime
}
