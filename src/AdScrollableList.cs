/*
 * A scrollable list that adds a news banner element once the news system has finished its first
 * load cycle.
 */
using UnityEngine;
using System.Collections;

public class AdScrollableList : ScrollableList 
{
    public AdScrollableListElement bannerPrefab;

    protected IEnumerator Start()
    {
        // Polls once per frame until NewsSystem reports upToDate.
        while (!NewsSystem.IsReady())
            yield return null;
        AddNewsBanner();
    }

    public void AddNewsBanner()
    {
        if(AdScrollableListElement.NewsTextureAvailable())
        {
            AdScrollableListElement element = (AdScrollableListElement)AddElement(bannerPrefab);
            element.Populate();
        }
    }
}
