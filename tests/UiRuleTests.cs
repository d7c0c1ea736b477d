/*
 * Rule tests for focus arbitration, locale choice and text lookup, xml paths, news list merging
 * and caching, and the scrolling star list. H is a focus handler that counts OnGetFocus calls.
 * LoadIn loads a scene under a given thread culture and restores the previous one. RestartOffline
 * resets the host, marks the network unreachable and reloads the ui scene, so cached news is what
 * gets shown.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class UiRuleTests : SceneTest
{
    public class H : MonoBehaviour, IFocusHandler
    {
        public int got;
        public void OnGetFocus() { got++; }
    }

    static H Handler()
    {
        return new GameObject("h").AddComponent<H>();
    }

    void LoadIn(string _culture, string _scene)
    {
        CultureInfo c = Thread.CurrentThread.CurrentCulture;
        try
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo(_culture);
            Load(_scene);
        }
        finally { Thread.CurrentThread.CurrentCulture = c; }
    }

    void RestartOffline(string _culture)
    {
        Host.Reset();
        Host.SetReachability(NetworkReachability.NotReachable);
        LoadIn(_culture, "ui");
        Run("wait 5");
    }

    [Fact]
    public void FocusGoesToPriorityThenZIndexThenEarlierRequest()
    {
        Load("ui");
        H cam = Handler(), low = Handler(), a = Handler(), b = Handler();
        FocusManager.RequestFocus(cam, FocusPriority.CameraMovement, 100);
        FocusManager.RequestFocus(low, FocusPriority.UIObject, 1);
        FocusManager.RequestFocus(a, FocusPriority.UIObject, 5);
        FocusManager.RequestFocus(b, FocusPriority.UIObject, 5);
        Host.Frame();
        // Only a gets focus. UIObject beats CameraMovement despite z 100, z 5 beats z 1, and with
        // equal z the earlier request a wins over b.
        Assert.Equal(new[] { 0, 0, 1, 0 }, new[] { cam.got, low.got, a.got, b.got });
    }

    [Fact]
    public void FocusRefusedWhileHeldOrNewsShownAndReleasedOnlyByHolder()
    {
        Load("ui");
        H a = Handler(), b = Handler();
        FocusManager.RequestFocus(a, FocusPriority.CameraMovement);
        Host.Frame();
        FocusManager.RequestFocus(b, FocusPriority.UIObject, 9);
        Host.Frame();
        // A held focus refuses any new request, and a release by b, who does not hold it, changes
        // nothing.
        Assert.Equal(0, b.got);
        FocusManager.ReleaseFocus(b);
        Assert.False(FocusManager.IsFocusEmpty());
        FocusManager.ReleaseFocus(a);
        Assert.True(FocusManager.IsFocusEmpty());
        NewsSystem.ShowNews(true);
        FocusManager.RequestFocus(b, FocusPriority.UIObject, 9);
        Host.Frame();
        // While news is shown the request is refused; once news is hidden the same request
        // succeeds.
        Assert.Equal(0, b.got);
        NewsSystem.ShowNews(false);
        FocusManager.RequestFocus(b, FocusPriority.UIObject, 9);
        Host.Frame();
        Assert.Equal(1, b.got);
    }

    [Fact]
    public void LocaFallsBackToInspectorLocaleAndMapsRequested()
    {
        LoadIn("fr-FR", "ui");
        // fr-FR falls back to en, while lb-LU is mapped to de.
        Assert.Equal("en", LocaManager.GetLocale());
        Assert.Equal("Start", LocaManager.GetString("Menu.start"));
        Host.Reset();
        LoadIn("lb-LU", "ui");
        Assert.Equal("de", LocaManager.GetLocale());
        Assert.Equal("Starten", LocaManager.GetString("Menu.start"));
    }

    [Fact]
    public void LocaGetStringDefaultGroupBreakUnknownAndEmpty()
    {
        Load("ui");
        Assert.Equal("My Dog", LocaManager.GetString("LABEL_TITLE"));
        Assert.Equal("Hello!\nWelcome back.", LocaManager.GetString("LABEL_HELLO"));
        // A key with no group is looked up in Default, and a missing key comes back tagged with
        // that group; an empty key gives ERROR.
        Assert.Equal("UNKNOWN_LOCA_Default.X", LocaManager.GetString("X"));
        Assert.Equal("ERROR", LocaManager.GetString(""));
    }

    [Fact]
    public void XmlPathsIndexListsEndOnListsAndStopAtValues()
    {
        XMLNode n = XMLParser.Parse("<a><b x=\"1\"/><b x=\"2\"><c>t</c></b></a>");
        Assert.Equal("2", n.GetValue("a>0>b>1>@x"));
        Assert.Equal("t", n.GetValue("a>0>b>1>c>0>_text"));
        Assert.Equal(2, n.GetNodeList("a>0>b").Count);
        // A path that goes past a value into an extra segment still returns that value.
        Assert.Equal("2", n.GetValue("a>0>b>1>@x>y"));
    }

    [Fact]
    public void NewsMergeSkipsForeignOwnInactiveOlderAndStaleLists()
    {
        string f = Path.Combine(dataDir, "news.txt");
        File.WriteAllText(f, "20150101\nde|20150101|104|a.png|de|0|0|0|0|1\nen|20150101|100|a.png|own|0|0|0|0|1\n"
            + "en|20150101|105|a.png|off|0|0|0|0|0\nen|20150101|101|a.png|new|0|0|0|0|1\nen|20140101|102|a.png|old|0|0|0|0|1\nen|20160101|106|a.png|top|0|0|0|0|1\n");
        // Expected result: the de line, the lines named own and off, and the line dated before the
        // header are dropped. The kept lines are ordered newest first, ahead of the existing
        // entry.
        Scenes.NewsUrl = "file://" + f;
        Load("ui");
        Run("wait 5");
        string[] links = { "top", "new", "https://store.example/apps/102" };
        Assert.Equal(links, NewsSystem.entries.Select(e => e.link));
        // This list keeps the same header date, and refreshing with it leaves the entries
        // unchanged even though its line is dated later.
        File.WriteAllText(f, "20150101\nen|20160101|102|a.png|stale|0|0|0|0|1\n");
        NewsSystem.Refresh();
        Run("wait 5");
        Assert.Equal(links, NewsSystem.entries.Select(e => e.link));
    }

    [Fact]
    public void NewsCacheReadBackWithSameLanguageDiscardedOnChange()
    {
        Load("ui");
        Run("wait 5");
        RestartOffline("en-US");
        // An offline restart in the same language reads the cached entries and keeps the
        // downloaded banner file. Switching to de discards both and shows the de entry.
        Assert.Equal(new[] { "banner_server.png", "banner_102.png" }, NewsSystem.entries.Select(e => e.bannerName));
        Assert.True(File.Exists(Path.Combine(dataDir, "banner_server.png")));
        RestartOffline("de-DE");
        Assert.Equal(new[] { "https://store.example/de/apps/101" }, NewsSystem.entries.Select(e => e.link));
        Assert.False(File.Exists(Path.Combine(dataDir, "banner_server.png")));
    }

    [Fact]
    public void ListClampsAtBothEndsShowsOnlyVisibleAndKeepsScroll()
    {
        Load("stars");
        Run("drag 300 100 300 700 5", "wait 60");
        // Dragging down clamps the offset at 482. The first child is then hidden, and the third is
        // shown at -500.
        Assert.Equal(482, Get<UIElement>("StarsContainer").offset.y);
        Transform t = Obj("StarsContainer").transform;
        Assert.False(t.GetChild(0).gameObject.activeSelf);
        Assert.True(t.GetChild(2).gameObject.activeSelf);
        Assert.Equal(-500, t.GetChild(2).GetComponent<UIElement>().offset.y);
        Host.Quit();
        Host.Reset();
        Load("stars");
        // The scroll offset survives a quit and reload. Dragging the other way clamps at 0 and
        // shows the first child again.
        Assert.Equal(482, Get<UIElement>("StarsContainer").offset.y);
        Run("drag 300 700 300 100 5", "wait 60");
        Assert.Equal(0, Get<UIElement>("StarsContainer").offset.y);
        Assert.True(Obj("StarsContainer").transform.GetChild(0).gameObject.activeSelf);
        Host.Reset();
        // Build without a frame lets emptySlotsAtStart be set before the list lays out. One empty
        // slot moves the first child to -250, one slot's height down.
        Scenes.Build("stars");
        Get<PurchasableListPopup>("PurchasableListPopup").emptySlotsAtStart = 1;
        Run("wait 2");
        Assert.Equal(-250, Obj("StarsContainer").transform.GetChild(0).GetComponent<UIElement>().offset.y);
    }
}
