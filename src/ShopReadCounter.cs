/*
 * Counts the store products whose amount is zero, writes that number into every counter's text
 * field, and hides the fields when the count is zero. Because the refresh is static, one call
 * updates every counter in the scene.
 */
using UnityEngine;

[RequireComponent(typeof(UITextField))]
public class ShopReadCounter : MonoBehaviour
{
    protected void Start()
    {
        UpdateCounter();
    }

    public static void UpdateCounter()
    {
        ItemStore store = FindObjectOfType(typeof(ItemStore)) as ItemStore;
        int count = 0;
        foreach (StoreItemComponent item in store.GetAvailableProductsWithoutValidation())
        {
            if (store.GetProductAmount(item.ProductId) == 0)
                count++;
        }

        foreach (ShopReadCounter counter in FindObjectsOfType(typeof(ShopReadCounter)))
        {
            UITextField text = counter.GetComponent<UITextField>();
            text.SetText(count.ToString());
            text.render = count > 0;
        }
    }
}
