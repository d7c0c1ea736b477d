/*
 * A scrollable-list entry that shows the first news entry's banner as a button. Clicking it opens
 * that entry's link and reports the click through FlurryHandler and AdjustIoHandler.
 */
using UnityEngine;

public class AdScrollableListElement : ScrollableListElement
{
    public UIButton button;
    public Vector2 bannerSize = new Vector2(620, 200);

    public override void Populate()
    {
        if(!NewsTextureAvailable())
        {
            Debug.LogError("no news entries. cannot show banner in scrollable list");
            return;
        }

        Texture2D tex = NewsSystem.entries[0].banner;
        if(tex == null)
        {
            Debug.LogError("news banner is null: " + NewsSystem.entries[0].bannerName);
            return;
        }
        button.SetTextures(tex, tex, tex, tex);

        Debug.Log("ad banner tex=" + tex);

        UITexture uiTex = button.GetComponent<UITexture>();
        // The scale maps the texture to bannerSize whatever its pixel size. For example, a 310×100
        // texture with the default 620×200 gets scale (2, 2).
        uiTex.scale = new Vector2(bannerSize.x / tex.width, bannerSize.y / tex.height);
    }

    public void OnClicked(EventInfo _info)
    {
        Debug.Log("ad banner clicked");
        NewsEntry entry = NewsSystem.entries[0];

        Application.OpenURL(entry.link);

        FlurryHandler.LogEvent("AdBannerClicked", "App", entry.bannerName);
        AdjustIoHandler.LogCustomEventWithParam("AdBanner", "bannerName", entry.bannerName);
    }

    public override void SetOffset(Vector2 _offset)
    {
        GetComponent<UIElement>().offset = _offset;
    }

    public static bool NewsTextureAvailable()
    {
        // This only checks that the list holds at least one entry, not that its texture has
        // loaded; Populate checks the texture itself.
        if(NewsSystem.entries == null)
            return false;

        return NewsSystem.entries.Count > 0;
    }
}
