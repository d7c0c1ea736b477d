/*
 * Keeps a localized list of news entries about other apps, with their banner textures, and carries
 * them between runs in a cache file. Start chooses a supported locale. CreateNews then seeds the
 * list from the cache and a bundled resource list and requests the server list. Update drives a
 * static state machine: serverListLoaded leads to LoadImages, which ends in bannerLoaded. There,
 * entries no longer listed are dropped, new ones are counted and the cache is rewritten, before
 * the state reaches upToDate. All data sits in static members behind one instance, so the static
 * API works anywhere once Awake has run.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class NewsSystem : MonoBehaviour
{
    public int appid;
    public string newsUrl = "http://news-server.example/dev/mydog/";
    public string standardLocale = "en";
    /// <summary>
    /// Zero or negative turns periodic refresh off. Otherwise Update calls Refresh after this many
    /// seconds in upToDate.
    /// </summary>
    public float refreshInterval = -1; // in seconds 
    public string saveFileName = "news.sv";

    private string[] supportedLocales = { "en", "de", "fr", "it", "es", "cn", "ja", "ru" };
    /// <summary>
    /// Seconds spent in upToDate, reset each time a load cycle finishes.
    /// </summary>
    private static float updateCounter = 0;

    private static string systemLangid;
    /// <summary>
    /// The first-line timestamp of the last accepted news list. UpdateList ignores any list whose
    /// first timestamp is not greater than this. It is saved as the cache's second line.
    /// </summary>
    private static int dateNewsOverall = 0;

    /// <summary>
    /// Tracks progress through a load cycle. The coroutines move loadServerList to serverListLoaded
    /// and loadBanner to bannerLoaded; Update performs the other transitions.
    /// </summary>
    private enum State
    {
        init,
        loadServerList,
        serverListLoaded,
        loadBanner,
        bannerLoaded,
        upToDate
    }
    private static State state = State.init;

    private static News newsGui;
    private static ScreenOverlay background;

    [HideInInspector]
    public static NewsSystem instance = null;

	/// <summary>
	/// The number of entries still flagged isNew. It is recomputed after each load and zeroed by
	/// OnNewsShown.
	/// </summary>
	public static int numNewNews { get; protected set; }
    public static List<NewsEntry> entries { get; protected set; }

    void Awake()
    {
        // The static members point at this component, so the last NewsSystem to wake replaces any
        // earlier one.
        instance = this;
        entries = new List<NewsEntry>();

        DontDestroyOnLoad(this);

        newsGui = (News)gameObject.GetComponent(typeof(News));
        background = (ScreenOverlay)gameObject.GetComponent(typeof(ScreenOverlay));
    }

    void Start()
    {
        systemLangid = SystemLocaleWrapper.GetPreferredLocale();

        // android specific string conversions
        if(systemLangid.CompareTo("zh-Hans") == 0)
            systemLangid = "cn";
        else if(systemLangid.CompareTo("zh-Hant") == 0)
            systemLangid = "cn";
        else if(systemLangid.CompareTo("jp") == 0)
            systemLangid = "ja";

        // An id missing from supportedLocales falls back to standardLocale. For example, "pt"
        // becomes "en" with the defaults.
        bool supported = false;
        foreach(string langid in supportedLocales)
        {
            if(langid.CompareTo(systemLangid) == 0)
            {
                supported = true;
                break;
            }
        }

        if(!supported)
            systemLangid = standardLocale;

        CreateNews();
    }

    void Update()
    {
        switch(state)
        {
            case State.serverListLoaded:
                // Switching to loadBanner before starting the coroutine keeps it from being
                // started again on the next frame.
                state = State.loadBanner;
                StartCoroutine(LoadImages());
                break;

            case State.bannerLoaded:
                {
                    // Sorting before pruning keeps both the cache file and entries[0] (shown by
                    // the ad banner) in NewsEntry.Compare order.
                    entries.Sort(NewsEntry.Compare);

                    // remove non-existing entries (and the dowloaded banners)
                    for(int i = entries.Count - 1; i >= 0; i--)
                    {
                        // Walking backwards keeps the indices valid while removing. Entries that
                        // the latest accepted list did not confirm are removed along with their
                        // banner file.
                        if(!entries[i].available)
                        {
                            FileInfo fInfo = new FileInfo(GetPath(entries[i].bannerName));
                            if(fInfo.Exists)
                                fInfo.Delete();

                            entries.RemoveAt(i);
                        }
                    }
				
					numNewNews = 0;
					foreach(NewsEntry entry in entries)
						if(entry.isNew)
							numNewNews ++;

                    SaveNews();

                    // Resetting here means the next refresh is timed from the end of this cycle.
                    updateCounter = 0;
                    state = State.upToDate;
                    break;
                }
            case State.upToDate:
                {
                    // refresh news system
                    if(refreshInterval > 0)
                    {
                        // When offline, Refresh leaves the state unchanged, so once the interval
                        // has passed it is tried again every frame until a connection appears.
                        updateCounter += Time.deltaTime;
                        if(updateCounter > refreshInterval)
                            Refresh();
                    }
                    break;
                }
        }
    }

    void CreateNews()
    {
        // Resets all state and rebuilds the list from three sources in order: the cache file, the
        // bundled resource list, then the server list.
        state = State.init;

        dateNewsOverall = 0;
        entries = new List<NewsEntry>();
		numNewNews = 0;

		// load old entries from cache
		if(File.Exists(GetPath(saveFileName)))
        {
            StreamReader read = new StreamReader(GetPath(saveFileName), Encoding.Unicode);
            string data = read.ReadToEnd();
            read.Close();

            // SaveNews writes the cache as: the langid, then dateNewsOverall, then one
            // "langid|date|appid|banner|link|isNew" line per entry, each line ending in a newline.
            // The trailing newline leaves a final empty element, so the loops stop at Length - 1.
            // For example, three written lines split into four elements, and only index 2 is
            // parsed as an entry.
            string[] lines = data.Split('\n');
    
            // first index is the langid
            string langid = lines[0];

            // remove downloaded files, if langid has been changed
            if(langid.CompareTo(systemLangid) != 0)
            {
                // On a locale change the cached list is discarded. Its banner files are deleted,
                // but only those that resolve inside the save folder.
                for(int i = 2; i < lines.Length - 1; i++)
                {
                    string[] valuesOld = lines[i].Split('|');

                    if(!IsInSaveFolder(valuesOld[3]))
                        continue;

                    FileInfo fInfo = new FileInfo(GetPath(valuesOld[3]));
                    if(fInfo.Exists)
                        fInfo.Delete();
                }
            }
            else
            {
                // Cached entries come back as saved banners with their stored isNew flag. The
                // restored timestamp makes UpdateList skip any resource or server list that is not
                // newer.
                dateNewsOverall = Convert.ToInt32(lines[1]);

                for(int i = 2; i < lines.Length - 1; i++)
                {
                    string[] values = lines[i].Split('|');
                    AddOrUpdate(values[0], Convert.ToInt32(values[1]),
                        Convert.ToInt32(values[2]), values[3], values[4], BannerSource.saved, Convert.ToInt32(values[5]) == 1);
                }
            }
        }

        // load resource fallback
        TextAsset file = Resources.Load("news_cache/news") as TextAsset;
        // The bundled list also goes through UpdateList, so it only takes effect when its first
        // timestamp beats the cached one. For example, with a cached 100, a list starting with 90
        // is ignored and one starting with 120 is accepted.
        UpdateList(file.text, BannerSource.resource);

        // load data from server
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            // When offline, the server step is skipped and Update moves straight on to loading
            // banners.
            state = State.loadServerList;
            StartCoroutine(GetNewsFromServer());
        }
        else
        {
            state = State.serverListLoaded;
        }
    }

    static void SaveNews()
    {
        // write news data to cache
        FileInfo fInfo = new FileInfo(GetPath(instance.saveFileName));
        if(fInfo.Exists)
            fInfo.Delete();

        StreamWriter writer = new StreamWriter(GetPath(instance.saveFileName), false, Encoding.Unicode);
        writer.Write(systemLangid + "\n");
        writer.Write(dateNewsOverall.ToString() + "\n");

        foreach(NewsEntry entry in entries)
        {
            writer.Write(entry.langid + "|" + entry.date.ToString() + "|" + entry.appid.ToString() + "|"
                + entry.bannerName + "|" + entry.link + "|" + (entry.isNew ? "1" : "0") + "\n");
        }
        writer.Close();
    }

    static void AddOrUpdate(string _langid, int _date, int _appid, string _banner, string _link, BannerSource _source, bool _isNew)
    {
        // Banner names that resolve outside the save folder are rejected, because they are later
        // used as file paths for deleting and writing.
        if(!IsInSaveFolder(_banner))
        {
            Debug.LogWarning("news banner name outside of save folder: " + _banner);
            return;
        }

        // Entries are keyed by appid. A match is marked available again and is replaced only when
        // the incoming date is newer, which also flags its banner for reloading from the new
        // source. An equal or older date leaves the fields and the isNew flag as they were.
        for(int i = 0; i < entries.Count; i++)
        {
            if(entries[i].appid == _appid)
            {
                entries[i].available = true;

                // reload banner if it has changed
                if(entries[i].date < _date)
                {
                    entries[i].langid = _langid;
                    entries[i].date = _date;
                    entries[i].link = _link;
                    entries[i].bannerName = _banner;
                    entries[i].reloadBanner = true;
                    entries[i].bannerSource = _source;
                    entries[i].isNew = _isNew;
                }
                return;
            }
        }

        // add entry
		entries.Add(new NewsEntry(_langid, _date, _appid, _banner, _link, _source, _isNew));
    }
	
    public static void OnNewsShown()
    {
		// Clears every isNew flag and saves the change, but only when something was new, so
		// showing the news otherwise writes nothing.
		if(numNewNews > 0)
		{
			numNewNews = 0;
			
			foreach (NewsEntry entry in entries){
                entry.isNew = false;
            }

            SaveNews();
        }
    }

    static IEnumerator GetNewsFromServer()
    {
        WWW www = new WWW(instance.newsUrl);
        yield return www;

        // On a download error the list stays as it is. The state still advances, so the cycle
        // finishes with the existing entries.
        if (www.error == null)
        {
            UpdateList(www.text, BannerSource.server);
        }
		
        state = State.serverListLoaded;
    }

    static IEnumerator LoadImages()
    {
        foreach(NewsEntry entry in entries)
        {
            // Entries that already have a texture and no pending reload are left alone. Entries
            // whose texture is still null are attempted again.
            if(entry.banner != null && entry.reloadBanner == false)
                continue;

            // delete downloaded file no matter what
            if(entry.bannerSource != BannerSource.saved)
            {
                // For resource and server entries, the file at bannerName is deleted before
                // loading. A server entry writes it again when the download succeeds.
                FileInfo fInfo = new FileInfo(GetPath(entry.bannerName));
                if(fInfo.Exists)
                    fInfo.Delete();
            }

            // skip not available files
            if(!entry.available)
                continue;

            switch(entry.bannerSource)
            {
                case BannerSource.resource:
                    
                    // Resources.Load takes a path without an extension, so ".png" is stripped
                    // before looking under news_cache.
                    string picName = entry.bannerName.Replace(".png", string.Empty);
                    entry.banner = Resources.Load("news_cache/" + picName, typeof (Texture2D)) as Texture2D;
                    if(entry.banner == null)
                        Debug.LogError("error loading news banner from resources: " + entry.bannerName);
                    
                    Debug.LogError(entry.banner);
                    break;
                case BannerSource.saved:
                    // A saved banner is read back from the save folder through a file URL. If that
                    // fails, the bundled resource with the same name is tried.
                    WWW wwwSave = new WWW("file://" + GetPath(entry.bannerName));
                    yield return wwwSave;

                    if(wwwSave.error == null)
                    {
                        entry.banner = wwwSave.texture;
                    }
                    else
                    {
                        string picNameElse = entry.bannerName.Replace(".png", string.Empty);
                        entry.banner = Resources.Load("news_cache/" + picNameElse) as Texture2D;
                    }
                    break;
                case BannerSource.server:
                    // The banner URL is formed by replacing "news.txt" in newsUrl with the banner
                    // name.
                    WWW wwwServer = new WWW(instance.newsUrl.Replace("news.txt", entry.bannerName));
                    yield return wwwServer;

                    if(wwwServer.error == null)
                    {
                        entry.banner = wwwServer.texture;
                        // The texture is re-encoded as PNG and stored under bannerName, so a later
                        // run can load it as a saved banner.
                        byte[] bytes = entry.banner.EncodeToPNG();
                        File.WriteAllBytes(GetPath(entry.bannerName), bytes);
                    }
                    break;
            }
            entry.reloadBanner = false;
        }
        
        state = State.bannerLoaded;
    }

    static void UpdateList(string _data, BannerSource _source)
    {
        // windows specifc handling: file is not properly parsed on windows -> remove \r
        string data = _data.Replace("\r", string.Empty);

        string[] lines = data.Split('\n');
        if(lines.Length <= 0)
        {
            Debug.LogError("news txt file is empty");
            return;
        }

        // read first timestamp to validate data validity
        if(Convert.ToInt32(lines[0]) <= dateNewsOverall)
        {
            Debug.LogWarning("news first timestamp is up to date (not checking any entries)");
            return;
        }

        // Every entry is marked unavailable before parsing, so only entries listed again survive
        // the pruning in Update.
        UnsetAvailable();
        dateNewsOverall = Convert.ToInt32(lines[0]);

        // first line of the file is the first index
        for(int i = 1; i < lines.Length; i++)
        {
            if(lines[i].Length <= 0)
                continue;

            // Fields 0 to 4 are langid, date, appid, banner and link. Lines for another locale or
            // for this app's own appid are skipped. A line is added only if it has at least ten
            // fields and the tenth equals 1.
            string[] values = lines[i].Split('|');

            // ignore entry with a different langid
            if(values[0].CompareTo(systemLangid) != 0)
            {
                Debug.LogWarning("line " + i + " -> wrong language");
                continue;
            }

            // ignore own entry
            if(instance.appid == Convert.ToInt32(values[2]))
            {
                Debug.LogWarning("same app");
                continue;
            }

            Debug.Log("line ok: " + i);
			
			if(values.Length < 10 || Convert.ToInt32(values[9]) != 1)
				continue;
				
			// Accepted entries are stored under the system locale and flagged new. AddOrUpdate
			// applies that flag only to a new entry or a newer date.
			AddOrUpdate(systemLangid, Convert.ToInt32(values[1]), Convert.ToInt32(values[2]), values[3], values[4], _source, true);
        }
    }

    public static string GetPath(string fileName)
    {
        // In the editor, files go to a Savegames folder beside the project's Assets folder; on
        // devices they go to persistentDataPath. SaveGameManager builds the same paths.
        if(Application.isEditor)
            return Application.dataPath + "/../Savegames/" + fileName;

        return Application.persistentDataPath + "/" + fileName;
    }

    static bool IsInSaveFolder(string fileName)
    {
        try
        {
            // Both paths are normalized and the base gets a trailing separator. So "x.png" passes,
            // while "../x.png" or a sibling folder sharing the name prefix (such as Savegames2)
            // does not. Paths that make GetFullPath throw count as outside.
            string basePath = Path.GetFullPath(GetPath(string.Empty)).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(GetPath(fileName));
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        catch(Exception)
        {
            return false;
        }
    }

    static void UnsetAvailable()
    {
        foreach(NewsEntry entry in entries)
            entry.available = false;
    }

    public static bool IsReady()
    {
        // This turns false again while a Refresh cycle is running.
        return state == State.upToDate;
    }
    public static void Refresh()
    {
        // Ignored while a cycle is already running or while offline. Otherwise it starts a new
        // server download, which re-enters the state machine.
        if(Application.internetReachability != NetworkReachability.NotReachable && state == State.upToDate)
        {
            state = State.loadServerList;
            instance.StartCoroutine(GetNewsFromServer());
        }
    }

    public static void ShowNews(bool _show)
    {
        // The overlay fades in or out to match the News component. Showing the news also clears
        // the new-news count.
        newsGui.enabled = _show;
        background.SetActive(newsGui.enabled);

        if(newsGui.enabled)
            OnNewsShown();
    }

    public static bool IsVisible()
    {
        return newsGui.enabled;
    }
}
