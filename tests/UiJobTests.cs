/*
 * Scenario tests for the ui and store scenes. They cover focus while news is shown, buttons and
 * their targets, layout scaling, the slider, blocking rects, offset animation, blinker, progress,
 * localisation, xml reading, save files, the ad list and the news overlay. Save is a serialisable
 * save type, and BrokenSave adds a property whose getter throws, for the failing-write case. Label
 * finds a drawn label by its text, and Near compares two rects.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Adjust = com.brinoza.adjustio.AdjustIoHandler;
using Flurry = com.brinoza.flurry.FlurryHandler;

public class UiJobTests : SceneTest
{
    [Serializable]
    public class Save : ISaveGame
    {
        public int score;
        public string name;
    }

    public class BrokenSave : Save
    {
        public int lost { get { throw new IOException("disk full"); } set { } }
    }

    static Host.Draw Label(string _text)
    {
        return Host.Drawn.First(d => d.kind == "Label" && d.text == _text);
    }

    static void Near(Rect _e, Rect _a)
    {
        // The absolute differences of all four fields are summed, so the total error must stay
        // under 0.01; the actual rect is the failure message.
        Assert.True(Mathf.Abs(_e.x - _a.x) + Mathf.Abs(_e.y - _a.y) + Mathf.Abs(_e.width - _a.width) + Mathf.Abs(_e.height - _a.height) < 0.01f, _a.ToString());
    }

    [Fact]
    public void Job01_NoFocusWhileNewsShownThenButtonGetsIt()
    {
        Load("ui");
        // While news is shown the button tap gets no focus and makes no sound. The tap at 980 720
        // closes the news, as Job12 checks, after which the same button clicks.
        Run("news", "tap 825 584");
        Assert.Empty(Host.Sounds);
        Assert.True(FocusManager.IsFocusEmpty());
        Run("tap 980 720", "tap 825 584");
        Assert.Equal(new[] { "click" }, Host.Sounds);
    }

    [Fact]
    public void Job02_ButtonPressesThenClicksTargetByReferenceAndByName()
    {
        Load("ui");
        Host.SetTouches(new Touch(0, new Vector2(664, 584), TouchPhase.Began));
        Host.Frame();
        // The pressed texture shows while the touch is down. After release the button returns to
        // idle and its target has moved the panel to -350, and the second button moves it back to
        // 0.
        Assert.Equal("button_pressed", Get<GUITexture>("ButtonA").texture.name);
        Host.SetTouches(new Touch(0, new Vector2(664, 584), TouchPhase.Ended));
        Run("wait 40");
        Assert.Equal("button_idle", Get<GUITexture>("ButtonA").texture.name);
        Assert.Equal(-350, Get<UIElement>("Panel").offset.x);
        Run("tap 820 584", "wait 40");
        Assert.Equal(new[] { "click", "click" }, Host.Sounds);
        Assert.Equal(0, Get<UIElement>("Panel").offset.x);
    }

    [Fact]
    public void Job03_LayoutScalesAndCentresOnWideScreen()
    {
        Host.SetScreen(1920, 1080);
        Load("ui");
        Run("wait 3");
        // The 1024x768 layout scales by 1080/768 = 1.40625, so 1024 becomes 1440 wide and is
        // centred with (1920-1440)/2 = 240 on each side.
        Near(new Rect(1083.75f, 421.875f, 360, 225), Get<GUITexture>("Panel").pixelInset);
        Near(new Rect(678.75f, 25.3125f, 562.5f, 70.3125f), Label("My Dog").rect);
        Near(new Rect(1083.75f, 517.5f, 360, 56.25f), Label("panel").rect);
        Near(new Rect(819.375f, 1023.75f, 281.25f, 56.25f), Label("ui test label").rect);
        GameObject root = new GameObject("Root");
        root.AddComponent<GUITexture>().texture = Get<GUITexture>("Panel").texture;
        root.AddComponent<UIElement>().position = new Vector2(100, 50);
        Run("wait 2");
        // Traced: x = 240 + 100*1.40625 = 380.625 and y = 50*1.40625 = 70.3125.
        Near(new Rect(380.625f, 70.3125f, 360, 225), root.GetComponent<GUITexture>().pixelInset);
    }

    [Fact]
    public void Job04_SliderDragSetsValueInSteps()
    {
        Load("ui");
        Run("drag 120 180 120 260");
        UIButtonSlider s = Get<UIButtonSlider>("Slider");
        // Dragging down from 180 to 260 leaves the slider at value 2 with its handle at 150.
        Assert.Equal(2, s.currentSliderValue);
        Assert.Equal(150, s.handleUIElement.position.y);
    }

    [Fact]
    public void RefusedSliderIgnoresALaterDragAway()
    {
        Load("ui");
        // The slider drag made while news is shown is refused, and after the news closes a later
        // drag elsewhere must not move it either, so it stays at 1.
        Run("news", "drag 120 180 120 300 10", "tap 980 720", "wait 40", "drag 700 100 700 400 5");
        Assert.Equal(1, Get<UIButtonSlider>("Slider").currentSliderValue);
    }

    [Fact]
    public void Job05_BlockingRectTakesFocusFromButtonBehind()
    {
        Load("ui");
        Run("tap 900 584");
        Assert.Empty(Host.Sounds);
        // The tap lands on a blocking rect in front of a button: no click sound, a focus log line,
        // and the focus stays empty.
        Assert.True(Logged("ui blocking rect HAS focus"));
        Assert.True(FocusManager.IsFocusEmpty());
    }

    [Fact]
    public void Job06_AnimationMovesOffsetOverRealTime()
    {
        Load("ui");
        Run("send Panel Show", "wait 13");
        float x = Get<UIElement>("Panel").offset.x;
        // Thirteen frames into Show the offset lies between -200 and -150. It reaches -350 after
        // 20 more, and ToggleAnimation brings it back to 0.
        Assert.InRange(x, -200, -150);
        Run("wait 20");
        Assert.Equal(-350, Get<UIElement>("Panel").offset.x);
        Run("send Panel ToggleAnimation", "wait 40");
        Assert.Equal(0, Get<UIElement>("Panel").offset.x);
    }

    [Fact]
    public void Job07_BlinkProgressLogoAndStayInactive()
    {
        Load("ui");
        Run("wait 16");
        // The blinker dot is off after 16 frames and on after 32.
        Assert.False(Obj("BlinkerDot").activeSelf);
        Run("wait 16");
        Assert.True(Obj("BlinkerDot").activeSelf);
        Assert.Equal(100, Get<GUITexture>("Progress").pixelInset.width);
        Assert.Equal(100, Get<UIElement>("ProgressIcon").offset.x);
        Assert.Equal("logo_en", Get<GUITexture>("Logo").texture.name);
        Host.Reset();
        Load("world");
        GameObject hint = Obj("Hint");
        Assert.False(hint.activeSelf);
        // StayInactive keeps Hint inactive after load until SetReallyActive(true) is called.
        hint.GetComponent<StayInactive>().SetReallyActive(true);
        Assert.True(hint.activeSelf);
    }

    [Fact]
    public void Job08_DeviceLocaleLoadsGermanTexts()
    {
        CultureInfo c = Thread.CurrentThread.CurrentCulture;
        try
        {
            // The culture is changed only around Load and restored in finally. The locale picked
            // during load must still read de afterwards.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Load("ui");
            Run("wait 3");
        }
        finally { Thread.CurrentThread.CurrentCulture = c; }
        Assert.Equal("de", LocaManager.GetLocale());
        Label("Mein Hund");
        Assert.Equal("Hallo!\nWillkommen zurück.", Host.Drawn.First(d => d.kind == "GUIText").text);
        Assert.Equal("logo_de", Get<GUITexture>("Logo").texture.name);
    }

    [Fact]
    public void Job09_XmlFromResourceAndTextAsset()
    {
        Load("ui");
        XMLFileReader r = new GameObject("x").AddComponent<XMLFileReader>();
        // Paths alternate names and indexes separated by >, with @ selecting an attribute and
        // _text the element's text.
        Assert.Equal("Start", r.GetXMLFromFile("xml/loca_en").GetValue("loca>0>group>1>text>0>_text"));
        XMLNode de = r.GetXMLFromTextAsset((TextAsset)Resources.Load("xml/loca_de"));
        Assert.Equal("Menu", de.GetValue("loca>0>group>1>@name"));
        Assert.Equal("Starten", de.GetValue("loca>0>group>1>text>0>_text"));
    }

    [Fact]
    public void Job10_SaveGameWrittenLoadedAndDeleted()
    {
        Load("ui");
        SaveGameManager.WriteSaveGame(new Save { score = 7, name = "rex" }, "game.sv");
        Assert.True(File.Exists(Path.Combine(dataDir, "game.sv")));
        Assert.True(SaveGameManager.DoesFileExist("game.sv"));
        Save s = (Save)SaveGameManager.LoadSaveGame("game.sv", typeof(Save));
        Assert.Equal(7, s.score);
        Assert.Equal("rex", s.name);
        // a write that fails, in serializing or in creating the temp file, keeps the last good save
        SaveGameManager.WriteSaveGame(new BrokenSave { score = 8 }, "game.sv");
        Assert.Equal(7, ((Save)SaveGameManager.LoadSaveGame("game.sv", typeof(Save))).score);
        File.Delete(Path.Combine(dataDir, "game.sv_temp"));
        // A directory named like the temp file makes the temp file impossible to create, so the
        // score 9 write fails too.
        Directory.CreateDirectory(Path.Combine(dataDir, "game.sv_temp"));
        SaveGameManager.WriteSaveGame(new Save { score = 9 }, "game.sv");
        Assert.Equal(7, ((Save)SaveGameManager.LoadSaveGame("game.sv", typeof(Save))).score);
        SaveGameManager.DeleteSaveGame("game.sv");
        Assert.False(SaveGameManager.DoesFileExist("game.sv"));
        // After deletion the file is reported missing and loading returns null.
        Assert.Null(SaveGameManager.LoadSaveGame("game.sv", typeof(Save)));
    }

    [Fact]
    public void Job11_AdListShowsNewestBannerAndClickOpensLink()
    {
        Load("store");
        Run("wait 10");
        // After 10 frames the ad container holds exactly one banner. The tap opens its link once
        // and logs the click to both analytics lists with the banner name.
        Assert.Equal(1, Obj("AdContainer").transform.childCount);
        Run("tap 500 220");
        Assert.Equal(new[] { "https://store.example/apps/101" }, Host.OpenedUrls);
        Assert.Contains("AdBannerClicked App=banner_server.png", Flurry.Events);
        Assert.Contains("event adjust_adbanner_full bannerName=banner_server.png", Adjust.Events);
    }

    [Fact]
    public void Job12_NewsGuiOverFadingOverlayBannerTapAndClose()
    {
        Load("ui");
        Run("wait 5", "news");
        // The news GUI draws three buttons with empty text. The overlay's alpha rises over the
        // next 5 frames, so it fades in.
        Assert.Equal(3, Host.Drawn.Count(d => d.kind == "Button" && d.text == ""));
        float a = Host.Drawn.Single(d => d.texture == "overlay").color.a;
        Run("wait 5");
        Assert.True(Host.Drawn.Single(d => d.texture == "overlay").color.a > a);
        Run("tap 500 650");
        Assert.Equal(new[] { "https://store.example/apps/101" }, Host.OpenedUrls);
        Assert.Contains("NewsClicked App=banner_server.png", Flurry.Events);
        Assert.Contains("event adjust_crosspromo_full bannerName=banner_server.png", Adjust.Events);
        Run("tap 980 720");
        Assert.False(NewsSystem.IsVisible());
    }
}
