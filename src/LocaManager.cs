using System;
using BrinozaTools;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class LocaManager : MonoBehaviour
{
	public string[] supportedLocales;
	
	public LocaMapping[] mappings;

	[Serializable]
	public sealed class LocaMapping
	{
		public string requestedLoca;
		public string usedLoca;
	}

	public string locale = "en";

	private static LocaManager instance = null;
	static private ILocaManager locaMgr;
	
	/// <summary>
	/// Static methods reach this component through instance, so it must have been constructed
	/// before any of them is called.
	/// </summary>
	public LocaManager()
	{
		instance = this;
	}

	public static string baseFileName = "xml/loca_";

	public static void InitForEditor()
	{
		// in editor only! this is for use by other editor tools
		instance.Awake();
	}
	
	/// <summary>
	/// A null or empty preferred device locale falls back to the locale set in the inspector.
	/// </summary>
	public void Awake()
	{
		locaMgr = ILocaManager.Instance();
		
		string preferredLocale = SystemLocaleWrapper.GetPreferredLocale();
		if (preferredLocale == null || preferredLocale == string.Empty) {
			SetLocale(this.locale);
		}
		else {
			SetLocale(preferredLocale);
		}
	}
	
	/// <summary>
	/// Ids without a dot get the "Default." group, so "title" is looked up as "Default.title". An
	/// empty id gives "ERROR", an unknown id gives "UNKNOWN_LOCA_&lt;id&gt;", and %BREAK% becomes a
	/// line break.
	/// </summary>
	public static string GetString(string _id)
	{
		if (_id == null || _id == string.Empty)
		{
			Debug.LogError("empty loca id");
			return "ERROR";
		}
		if (_id.IndexOf('.') == -1)
		{
			_id = "Default." + _id;
		}
		string tempRes = locaMgr[_id];
		if (tempRes == null)
		{
			return "UNKNOWN_LOCA_" + _id;
		}
		tempRes = tempRes.Replace("%BREAK%", "\n");
		return tempRes;
	}

	public static bool Exists(string _id)
	{
		if (_id.IndexOf('.') == -1)
		{
			_id = "Default." + _id;
		}
		return locaMgr[_id] != null;
	}
	
	public static string GetLocale()
	{
		return instance.locale;
	}
	
	/// relevant for android:
	/// there are a number of known patterns for locale ids
	/// 	patterns known to work:
	/// 		<language id> ("ja")
	/// 		<language id>_<country id> ("en_GB")
	/// 	examples for patterns that did not work:
	/// 		"en_gb"
	/// 		"en-gb"
	public static void SetLocale(string _locale)
	{
		// Resource path is baseFileName plus the locale, e.g. "xml/loca_en_GB", so every supported
		// locale needs a matching text asset.
		instance.locale = ValidateLocale(_locale);

		print("set locale: " + instance.locale + " (requested locale was: " + _locale + ")");

		TextAsset locaAsset = (TextAsset)Resources.Load(baseFileName + instance.locale);
		locaMgr.LoadFromText(locaAsset.bytes);
	}
	
	/// <summary>
	/// Only the first matching mapping is applied, and its result must itself be in
	/// supportedLocales. Otherwise the current instance.locale is kept, which after an earlier
	/// SetLocale is no longer the inspector value.
	/// </summary>
	private static string ValidateLocale(string _desiredLocale)
	{
		// first use the locale mapping to get the usedLOca for the reuqested loca (if there is any)
		if (instance.mappings != null)
		{
			for (int i = 0; i < instance.mappings.Length; i++)
			{
				if (instance.mappings[i].requestedLoca == _desiredLocale)
				{
					string newLoca = instance.mappings[i].usedLoca;
					Debug.Log("loca mapping triggered: " + _desiredLocale + " -> " + newLoca);
					_desiredLocale = newLoca;
					break;
				}
			}
		}
		
		// then check if the (possibly replaced) locale is supported. if not, switch back to default locale
		for (int i = 0; i < instance.supportedLocales.Length; i++)
		{
			if (instance.supportedLocales[i] == _desiredLocale)
			{
				return _desiredLocale;
			}
		}
		
		return instance.locale;
	}
}
