/*
 * Picks a font by name from the inspector list, choosing the entry whose size is nearest to
 * referenceSize times the UI scale, and always reads the manager whose constructor ran last.
 */
using System;
using UnityEngine;

[Serializable]
public class FontInstance
{
    public FontName name;
    public Font font;
    public int size;
}

public class FontManager : MonoBehaviour
{
    public FontInstance[] fonts;
    public int referenceSize = 32;

    static FontManager instance;

    public FontManager()
    {
        instance = this;
    }

    public static FontInstance GetBestFont(FontName _name)
    {
        float wanted = instance.referenceSize * UIScaleManager.GetScale();
        FontInstance best = null;
        foreach (FontInstance f in instance.fonts)
        {
            // With referenceSize 32 and scale 1.5 the wanted size is 48, so 40 beats 60; a tie
            // keeps the earlier entry, and no matching name gives null.
            if (f.name == _name && (best == null || Mathf.Abs(f.size - wanted) < Mathf.Abs(best.size - wanted)))
                best = f;
        }
        return best;
    }
}
