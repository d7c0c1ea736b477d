/*
 * Scenario tests for the store, star shop, world and ui scenes. Each test loads a scene and drives
 * it with command lines such as wait, tap, drag, pinch, send, pause and resume. It then checks
 * drawn text, component state, sounds, player prefs and the lists the analytics and notification
 * handlers record. Texts, Px and Current are shortcuts for the drawn strings, an object's screen
 * position and the main camera's current target.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Adjust = com.brinoza.adjustio.AdjustIoHandler;
using Flurry = com.brinoza.flurry.FlurryHandler;
using Notes = com.brinoza.tools.AndroidNotification;

public class StoreWorldJobTests : SceneTest
{
    static string[] Texts() { return Host.Drawn.Select(d => d.text).ToArray(); }

    /// <summary>
    /// Projects the object's world position through Camera.main, so the result can be compared with
    /// the pixel coordinates given to tap and drag commands.
    /// </summary>
    static Vector3 Px(string _name) { return Camera.main.WorldToScreenPoint(Obj(_name).transform.position); }

    static CameraTarget Current() { return Get<CameraControl>("MainCamera").currentTarget; }

    [Fact]
    public void J13_StoreListsProductsAndShowsOfflineMessage()
    {
        Load("store");
        Run("wait 40");
        // Two StoreElement instances and two icon draws match the two products whose descriptions,
        // prices and count are checked below.
        Assert.Equal(2, Object.FindObjectsOfType(typeof(StoreElement)).Length);
        Assert.Equal(2, Host.Drawn.Count(d => d.texture == "icon"));
        foreach (string t in new[] { "Unlock all levels.", "$2.99", "A bag of tasty treats.", "$0.99", "2" })
            Assert.Contains(t, Texts());
        Assert.DoesNotContain("The store is offline.", Texts());
        // The offline message must be absent while the network is on; it only shows after the
        // network is switched off and more frames have run.
        Run("net off", "wait 70");
        Assert.Contains("The store is offline.", Texts());
    }

    [Fact]
    public void J14_StarShopStatesAndBuy()
    {
        Load("stars");
        Run("wait 5");
        // EEN means the first two elements show their fulfilled background and the third its
        // default one. After the tap the first element shows completed and the second drops to N,
        // and 7 is left stored as money.
        Assert.Equal("EEN", StoreWorldRuleTests.States());
        Run("tap 484 600");
        Assert.Equal("PNN", StoreWorldRuleTests.States());
        Assert.Equal(7, PlayerPrefs.GetInt("PurchasableListPopup_money", 0));
    }

    [Fact]
    public void J15_PauseSchedulesResumeCancels()
    {
        Load("world");
        string[] msgs = { "NOTIFICATION_1", "NOTIFICATION_2", "NOTIFICATION_3" };
        Run("pause");
        // The check accepts any of the three localized messages in the first scheduled
        // notification, each with a 3600 second delay.
        Assert.Contains(msgs, m => Notes.Scheduled[0] == "Your dog misses you: " + LocaManager.GetString(m) + " in 3600s");
        Assert.StartsWith("daily#", PlayerPrefs.GetString("NOTIFICATIONS"));
        Run("resume");
        Assert.Empty(Notes.Scheduled);
        Assert.False(PlayerPrefs.HasKey("NOTIFICATIONS"));
        Assert.Contains("Notification_ReturnBeforeNotified", Flurry.Events);
        // The fake sleep and awake flags take effect on the next frame. Sleeping schedules one
        // notification, waking cancels it, and quitting schedules one again.
        Get<NotificationManager>("NotificationManager").fakeSleepEventNow = true;
        Host.Frame();
        Assert.Single(Notes.Scheduled);
        Get<NotificationManager>("NotificationManager").fakeAwakeEventNow = true;
        Host.Frame();
        Assert.Empty(Notes.Scheduled);
        Host.Quit();
        Assert.Single(Notes.Scheduled);
    }

    [Fact]
    public void J16_PurchaseAndPauseReachAnalytics()
    {
        // With paid set, the tap below completes the treats purchase. The unpaid store test shows
        // the price staying instead.
        com.brinoza.tools.ItemStore.paid = true;
        Load("store");
        Assert.Equal(new[] { "app token adjust_app_token_full", "resume" }, Adjust.Events);
        Run("wait 5", "tap 614 430");
        Assert.Contains("BuyInApp_treats", Flurry.Events);
        // Skip(2) drops the token and resume entries written on load. The purchase adds one event
        // line and one revenue line, and Skip(4) later isolates the cross-promo event and the
        // pause.
        Assert.Equal(new[] { "event trk_treats", "revenue 99 trk_treats" }, Adjust.Events.Skip(2));
        AdjustIoHandler.LogCustomEventWithParam("CrossPromo", "app", "x");
        Run("pause");
        Assert.Equal(new[] { "event adjust_crosspromo_full app=x", "pause" }, Adjust.Events.Skip(4));
    }

    [Fact]
    public void J17_QualityByWidthThenByFreeMemory()
    {
        Host.SetScreen(1280, 800);
        Load("world");
        // At 1280 wide the quality level is 2 right after load. At 1024 wide it is still 1 after
        // 98 frames and becomes 2 one frame later.
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Host.Reset();
        // The constructor's settings are applied again after Host.Reset, so the second load runs
        // in the same folder on the default screen.
        Host.SetPersistentDataPath(dataDir);
        Host.SetScreen(1024, 768);
        Load("world");
        Run("wait 98");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Run("wait 1");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void J18_CameraPansZoomsAndFadesToFixedCameras()
    {
        Load("world");
        Transform target = Obj("Overview").transform, cam = Obj("MainCamera").transform;
        Run("drag 500 400 300 400");
        float x = target.position.x;
        // The horizontal drag moves the overview target to positive x, and it keeps moving the
        // same way in the following frames. The first pinch brings its height into 4.5 to 9, and
        // the second brings it to 4.
        Assert.True(x > 0);
        Run("wait 30");
        Assert.True(target.position.x > x);
        Run("pinch 512 384 100 1000");
        Assert.InRange(target.position.y, 4.5f, 9);
        Run("pinch 512 384 100 1000");
        Assert.Equal(4, target.position.y, 3);
        Run("send Kennel Activate Fade");
        Vector3 at = new Vector3(-3, 3, -4);
        // With Fade the camera is still more than a unit from the kennel view right after the
        // message and arrives within 60 frames. NoFade on deactivation puts it back on the
        // overview target with no wait.
        Assert.True(Vector3.Distance(cam.position, at) > 1);
        Run("wait 60");
        Assert.True(Vector3.Distance(cam.position, at) < 0.01f);
        Run("send Kennel Deactivate NoFade");
        Assert.True(Vector3.Distance(cam.position, target.position) < 0.01f);
    }

    [Fact]
    public void J19_TapKennelFliesThereTapDoorToggles()
    {
        Load("world");
        Run("wait 30", "tap 555 515");
        Assert.True(Get<Door>("Door").GetOpen());
        Assert.True(Get<Animation>("Door").IsPlaying("open"));
        Run("wait 40", "tap 555 515");
        Assert.False(Get<Door>("Door").GetOpen());
        // The same tap first opens and then closes the door. Filtering to door sounds keeps other
        // effects out of the order check.
        Assert.Equal(new[] { "door_open", "door_lock" }, Host.Sounds.Where(s => s.StartsWith("door")));
        Run("tap 377 500");
        Assert.Same(Get<CameraTarget>("Kennel"), Current());
    }

    [Fact]
    public void J20_SwipeAtViewpointGoesNextThenOverview()
    {
        Load("world");
        Run("tap 377 500", "wait 60", "drag 800 400 200 400 4");
        // At a viewpoint, a horizontal swipe moves from Kennel to the next target, Garden, and a
        // vertical swipe returns to the overview.
        Assert.Same(Get<CameraTarget>("Garden"), Current());
        Run("wait 60", "drag 500 200 500 600 4");
        Assert.True(Get<CameraControl>("MainCamera").IsInOverview());
    }

    [Fact]
    public void J21_FingerForcePullsBallMarkerFollows()
    {
        Load("world");
        Vector3 ball = Obj("Ball").transform.position;
        Run("drag 681 342 600 250 10");
        Vector3 marker = Obj("BallMarker").transform.position;
        // The ball marker lies on the y=0 plane under the drag's end point. The ball gets at least
        // 0.2 closer to it, while Marker stays under the drag's start point.
        Assert.Equal(0, marker.y, 3);
        Assert.True(Vector2.Distance(Px("BallMarker"), new Vector2(600, 250)) < 0.5f);
        Assert.True(Vector3.Distance(Obj("Ball").transform.position, marker) < Vector3.Distance(ball, marker) - 0.2f);
        Assert.True(Vector2.Distance(Px("Marker"), new Vector2(681, 342)) < 0.5f);
        Host.SetTouches(new Touch(0, Px("Ball"), TouchPhase.Began));
        Host.Frame();
        // A touch that begins on the ball takes the focus. Destroying the ball must free it, or no
        // other object could get focus.
        Assert.False(FocusManager.IsFocusEmpty());
        Object.Destroy(Obj("Ball"));
        Host.Frame();
        Assert.True(FocusManager.IsFocusEmpty());
    }

    [Fact]
    public void TapOnBallGivesTheFocusBackSoTheDoorOpens()
    {
        Load("world");
        // The tap on the ball must give the focus back, or the door tap that follows would be
        // refused.
        Run("wait 30", "tap 681 342", "tap 555 515");
        Assert.True(Get<Door>("Door").GetOpen());
    }

    [Fact]
    public void J22_LabelShownInOverviewHiddenAtViewpoint()
    {
        Load("world");
        Run("wait 2");
        // The kennel label is enabled and drawn in the overview, and disabled once the camera has
        // flown to the kennel.
        Assert.True(Get<UITextField>("KennelLabel").enabled);
        Assert.Contains("Kennel", Texts());
        Run("tap 377 500", "wait 60");
        Assert.False(Get<UITextField>("KennelLabel").enabled);
        Assert.DoesNotContain("Kennel", Texts());
    }

    [Fact]
    public void J23_LampPulsesRoofFadesWithDistance()
    {
        Load("world");
        Renderer lamp = Get<MeshRenderer>("Lamp"), roof = Get<MeshRenderer>("Roof");
        float a = lamp.material.color.a;
        Host.Frame();
        // The lamp's alpha drops by exactly 0.01 in one frame. The roof is shown opaque in the
        // overview and its renderer is off at the kennel view.
        Assert.Equal(a - 0.01f, lamp.material.color.a, 4);
        Assert.True(roof.enabled);
        Assert.Equal(1, roof.material.color.a);
        Run("tap 377 500", "wait 60");
        Assert.False(roof.enabled);
    }

    [Fact]
    public void J24_DogWalksToBowlAndPlaysSitChain()
    {
        Load("world");
        // Within 400 frames the dog walks to the bowl and plays the sit chain with two loop
        // passes. It then ends within 0.5 of the bowl horizontally, barks, asks for a new target
        // and is left playing its idle set.
        Assert.Equal(new[] { "walk", "sit_in", "sit_loop", "sit_loop", "sit_out" }, StoreWorldRuleTests.Sets(400));
        Vector3 d = Obj("Dog").transform.position - Obj("Bowl").transform.position;
        Assert.True(new Vector2(d.x, d.z).magnitude <= 0.5f);
        Assert.Contains("bark", Host.Sounds);
        Assert.True(Get<TargetFollower>("Dog").NeedsNewTarget());
        Assert.Equal("idle", Get<AnimationQueue>("Dog").GetCurrentSet().identifier);
        Assert.True(Get<Animation>("Dog").isPlaying);
    }

    [Fact]
    public void J25_MemoryLabelAndRateButtonAnswer()
    {
        Load("ui");
        Run("wait 2");
        // The memory label must read as two whole megabyte counts. The rate button tap logs where
        // the answer goes, and the sent result is then drawn as the status.
        Assert.Contains(Texts(), t => t != null && System.Text.RegularExpressions.Regex.IsMatch(t, @"^free memory: \d+MB from \d+MB$"));
        Run("tap 300 543");
        Assert.True(Logged("answer goes to RateMyAppPluginTester."));
        Run("send RateMyAppPluginTester OnRateMyAppButtonResult rated");
        Assert.Contains("rate my app status: rated", Texts());
    }
}
