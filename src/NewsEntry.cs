/*
 * Holds one news banner: its language, date, app id, banner name, link and texture, plus flags. A
 * new entry starts available, with no texture loaded.
 */
using UnityEngine;

public class NewsEntry
{
	public string langid;
	
	public int date;
	
	public int appid;
	public string bannerName;
	public string link;
	
	public Texture2D banner;
	
	public bool isNew;
	
	public BannerSource bannerSource;
	
	public bool available;
	
	public bool reloadBanner;
	
	public int prio;
	
	public NewsEntry(string _langid, int _date, int _appid, string _banner, string _link, BannerSource _source, bool _isNew)
	{
		langid = _langid;
		
		date = _date;
		
		appid = _appid;
		bannerName = _banner;
		link = _link;
		
		banner = null;
		
		bannerSource = _source;
		
		isNew = _isNew;
		
		available = true;
		
		reloadBanner = false;
	}
	
	/// <summary>
	/// Orders entries by date, newest first. The later date returns -1, and equal dates return 0.
	/// </summary>
	public static int Compare(NewsEntry _a, NewsEntry _b)
	{
		if (_a.date == _b.date)
		{
			return 0;
		}
		
		return _a.date < _b.date ? 1 : -1;
	}
}
