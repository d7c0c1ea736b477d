using UnityEngine;

public class StoreItemComponent : MonoBehaviour 
{
	public string appleSKU;									// use this string to identify the product in the Apple Itunes Connect store
	public string amazonSKU;								// use this string to identify the product in the Amazon in-app store
	public string googleSKU;								// use this string to identify the product in the google in-app store
    
	public string trackingIdIos;                            // use this string to identify the product in Flurry and AdjustIo
	public string trackingIdAmazon;                         // use this string to identify the product in Flurry and AdjustIo
	public string trackingIdGoogle;                         // use this string to identify the product in Flurry and AdjustIo

    public string NameLocaId;                              // localization string Id used for showing item name (like 50 JC points)
    public string DescriptionLocaId;                        // localization string Id used for showing item description
    public string priceLocaId;                           // identifies the price of this product (needs to be set as readonly property according to store policies)
	public Texture2D Icon;									// id used for showing item texture
	public bool Consumable;                                 // tells wether this is a consumable item or item which can be purchased just once (paper boni -> consumable, missing levels -> use once)
	
	bool validated = false;
	
	public string ProductId {
		get {
#if UNITY_IPHONE
			return appleSKU;
#elif ( UNITY_ANDROID && !UNITY_BLACKBERRY )
			return googleSKU;
#elif UNITY_BLACKBERRY
			return amazonSKU;
#else
			Debug.LogError("ProductId - Unknown Platform");
			return null;
#endif
		}
	}
	
	public string TrackingId {
		get {
#if UNITY_IPHONE
			return trackingIdIos;
#elif ( UNITY_ANDROID && !UNITY_BLACKBERRY )
			return trackingIdGoogle;
#elif UNITY_BLACKBERRY
			return trackingIdAmazon;
#else
			Debug.LogError("TrackingId - Unknown Platform");
			return null;
#endif
		}
	}
	
	public bool IsValid
	{
		get { return validated; }
	}
	
	public void InitForStore()
	{
		validated = false;
	}
	
	public void Validate()
	{
		validated = true;
	}
}
