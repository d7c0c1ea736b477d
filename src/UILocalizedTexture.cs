/*
 * Loads a per-locale texture from Resources into the attached GUITexture on Start.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class UILocalizedTexture : MonoBehaviour 
{
    public string resourceNameLocaleAsStar;
	
	public void Start ()
	{
        GUITexture t = gameObject.GetComponent<GUITexture>();

        string loca = LocaManager.GetLocale();
        // Every star becomes the locale code, so title_* with locale de loads logo/title_de.
        string file = "logo/" + resourceNameLocaleAsStar.Replace("*", loca);
        Debug.Log("loading localized texture: "+file);
        t.texture = (Texture2D)Resources.Load(file);
    }
}
