using UnityEngine;

public class AdScrollableList : ScrollableList 
{
    public AdScrollableListElement bannerPrefab;

    public void AddNewsBanner()
    {
        if(AdScrollableListElement.NewsTextureAvailable())
        {
            AdScrollableListElement element = (AdScrollableListElement)AddElement(bannerPrefab);
            element.Populate();
        }
    }
}
