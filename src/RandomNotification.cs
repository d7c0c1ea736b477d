/*
 * Chooses one of the configured localization ids at random as a notification message.
 */
using System;
using UnityEngine;

public class RandomNotification : NotificationInfo 
{
    public string[] locaIds = new string[0];

    public override string GetLocalizedMessage()
    {
        if(locaIds.Length == 0)
        {
            Debug.LogError("no loca ids set in RandomNotification");
            return "RandomNotification ERROR";
        }

        // The integer Range excludes its maximum, so the index runs from 0 to Length - 1.
        int rnd = UnityEngine.Random.Range(0, locaIds.Length);
        return LocaManager.GetString(locaIds[rnd]);
    }
}
