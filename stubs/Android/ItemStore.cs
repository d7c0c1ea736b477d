// Stand-in for the billing plug-in's Java class: answers unpaid unless a test sets paid.
using System.Collections.Generic;
using com.unity3d.player;
using UnityEngine;

namespace com.brinoza.tools
{
    public class ItemStore
    {
        public static bool paid = false;
        public static List<string> bought = new List<string>();

        private string callback;

        public static void Reset()
        {
            paid = false;
            bought.Clear();
        }

        public ItemStore(object _activity, string _callbackObject)
        {
            callback = _callbackObject;
            Debug.Log("java itemstore: created, callback " + _callbackObject);
        }

        public bool checkBillingSupport()
        {
            string answer = paid ? "true" : "false";
            Debug.Log("java itemstore: checkBillingSupport " + answer);
            UnityPlayer.UnitySendMessage(callback, "OnBillingSupported", answer);
            return paid;
        }

        public void setPublicKey(string _key)
        {
            Debug.Log("java itemstore: setPublicKey " + _key);
        }

        public bool purchaseItem(string _id, string _payload)
        {
            Debug.Log("java itemstore: purchaseItem " + _id + (paid ? " purchased" : " canceled"));
            if (!paid)
            {
                UnityPlayer.UnitySendMessage(callback, "OnRequestPurchase", "REQUEST;RESULT_USER_CANCELED;" + _id);
                return true;
            }
            if (!bought.Contains(_id))
                bought.Add(_id);
            UnityPlayer.UnitySendMessage(callback, "OnPurchaseStateChanged", "PURCHASED;" + _id);
            return true;
        }

        public bool restorePurchasedItems()
        {
            Debug.Log("java itemstore: restorePurchasedItems " + (paid ? bought.Count : 0));
            if (!paid || bought.Count == 0)
            {
                UnityPlayer.UnitySendMessage(callback, "OnRestoreTransactions", "");
                return true;
            }
            foreach (string id in bought)
                UnityPlayer.UnitySendMessage(callback, "OnPurchaseStateChanged", "PURCHASED;" + id);
            return true;
        }

        public void onDestroy()
        {
            Debug.Log("java itemstore: onDestroy");
        }
    }
}
