/*
 * Rule tests for the item store, star list elements, the dog's animation chain, weighted animation
 * picks, notification return timing and click detection. Clones returns every live instance of a
 * type sorted by name. State maps a list element to a letter by which background is active, and
 * Sets records the animation sets the dog starts over a number of frames. States and Sets are
 * internal so the job tests can reuse them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StoreWorldRuleTests : SceneTest
{
    static ItemStore Store() { return (ItemStore)Object.FindObjectOfType(typeof(ItemStore)); }

    static T[] Clones<T>() where T : Component
    {
        // Sorting by name keeps index positions such as [0] and [1] pointing at the same element
        // in every run.
        return Object.FindObjectsOfType(typeof(T)).Cast<T>().OrderBy(e => e.name).ToArray();
    }

    static string State(PurchasableListElement _e)
    {
        // Completed is checked before fulfilled and fulfilled before default, so P wins when
        // several backgrounds are active; ? means none is active.
        return _e.bgCompleted.gameObject.activeSelf ? "P" : _e.bgFulfilled.gameObject.activeSelf ? "E" : _e.bgDefault.gameObject.activeSelf ? "N" : "?";
    }

    internal static string States() { return string.Concat(Clones<PurchasableListElement>().Select(State)); }

    // set identifiers of the Dog's AnimationQueue at each new clip start, idle fillers left out
    internal static string[] Sets(int _frames)
    {
        AnimationQueue q = Get<AnimationQueue>("Dog");
        Animation a = Get<Animation>("Dog");
        List<string> sets = new List<string>();
        for (int i = 0; i < _frames; i++)
        {
            Host.Frame();
            string id = q.GetCurrentSet().identifier;
            // The clip time under 0.05 tells a new clip start apart from a clip already running. A
            // set played twice in a row, such as sit_loop, is therefore listed twice.
            if (a.isPlaying && a[q.GetCurrentAnim().animName].time < 0.05f && id != "idle")
                sets.Add(id);
        }
        return sets.ToArray();
    }

    static void Drag(Vector3 _a, Vector3 _b)
    {
        // Formatting with the invariant culture keeps a decimal point in the command text whatever
        // the thread culture is.
        Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3} 1", _a.x, _a.y, _b.x, _b.y));
    }

    [Fact]
    public void ItemStoreCountsConsumablesAndKeepsAmountsEncryptedOverRestart()
    {
        com.brinoza.tools.ItemStore.paid = true;
        Load("store");
        ItemStore s = Store();
        // Buying treats twice counts 2, but buying fullgame twice keeps 1.
        foreach (string id in new[] { "treats", "treats", "fullgame", "fullgame" })
        {
            Assert.True(s.PurchaseItem(id, (p, ok) => { }));
            Host.Frame();
        }
        Assert.Equal(2, s.GetProductAmount("treats"));
        Assert.Equal(1, s.GetProductAmount("fullgame"));
        // OnReduceItemAmount with 1 leaves the count at 2 and with -1 lowers it to 1, so only the
        // negative amount subtracts.
        s.OnReduceItemAmount("treats", 1);
        Assert.Equal(2, s.GetProductAmount("treats"));
        s.OnReduceItemAmount("treats", -1);
        Assert.Equal(1, s.GetProductAmount("treats"));
        // The saved string must be non-empty without the product id in plain text. After quit and
        // reload, a new store instance must read back 1 and 1.
        string saved = PlayerPrefs.GetString("ItemStore");
        Assert.NotEmpty(saved);
        Assert.DoesNotContain("treats", saved);
        Host.Quit();
        Host.Reset();
        Host.SetPersistentDataPath(dataDir);
        Load("store");
        Assert.NotSame(s, Store());
        Assert.Equal(1, Store().GetProductAmount("treats"));
        Assert.Equal(1, Store().GetProductAmount("fullgame"));
    }

    [Fact]
    public void UnpaidPurchaseShowsPriceAgainAndRestoreRestoresNothing()
    {
        Load("store");
        Run("wait 5", "tap 614 430", "wait 2");
        StoreElement treats = Clones<StoreElement>()[1];
        // Without paid, the treats element still shows its price and buy button, the purchased
        // icon stays hidden and the amount is 0.
        Assert.Equal("$0.99", treats.buyButton.GetComponentInChildren<UITextField>().text);
        Assert.True(treats.buyButton.gameObject.activeSelf);
        Assert.False(treats.purchasedIcon.gameObject.activeSelf);
        Assert.Equal(0, Store().GetProductAmount("treats"));
        Run("tap 100 60", "wait 2");
        // The restore tap logs the prefix with no product after it and leaves HasPurchasedItems
        // false, and a new purchase can still be started.
        Assert.Contains("restored product: ", Host.Log);
        Assert.False(Store().HasPurchasedItems);
        Assert.True(Store().PurchaseItem("treats", (p, ok) => { }));
    }

    [Fact]
    public void ElementStateFromOwnedAndMoney()
    {
        Load("stars");
        Run("wait 5");
        PurchasableListElement e = Clones<PurchasableListElement>()[0];
        PurchasableItem ball = Get<PurchasableItem>("ItemBall");
        // Owned gives P and hides the stars text. For the ball, money 5 gives E and showing 5,
        // while money 4 gives N.
        e.Setup(0, ball, true, 0, false);
        Assert.Equal("P", State(e));
        Assert.False(e.starsText.gameObject.activeSelf);
        e.Setup(0, ball, false, 5, false);
        Assert.Equal("E", State(e));
        Assert.Equal("5", e.starsText.text);
        e.Setup(0, ball, false, 4, false);
        Assert.Equal("N", State(e));
        e.SetVisible(false);
        e.Setup(0, Get<PurchasableItem>("ItemCollar"), false, 12, false);
        // The stars text does not echo the money passed in: with 12 the collar shows 10, even
        // after SetVisible(false).
        Assert.Equal("10", e.starsText.text);
    }

    [Fact]
    public void FollowerSkipsEmptyInLoopAndOutPhases()
    {
        Load("world");
        TargetObject bowl = Get<TargetObject>("Bowl");
        TargetFollower dog = Get<TargetFollower>("Dog");
        // An empty in-phase id is skipped straight to the loop, and the log check at the end shows
        // no lookup was tried for it.
        bowl.animQueueSetIdIn = "";
        Assert.Equal(new[] { "walk", "sit_loop", "sit_loop", "sit_out" }, Sets(400));
        bowl.animQueueSetIdIn = "sit_in";
        bowl.animQueueSetIdOut = "";
        // Moving the bowl and reassigning it gives the dog a new walk, so each phase variant
        // starts a fresh chain.
        bowl.transform.position += new Vector3(0, 0, 3);
        dog.target = bowl;
        Assert.Equal(new[] { "walk", "sit_in", "sit_loop", "sit_loop" }, Sets(400));
        bowl.animQueueSetIdOut = "sit_out";
        bowl.animQueueSetIdLoop = "";
        bowl.transform.position += new Vector3(0, 0, 3);
        dog.target = bowl;
        // With an empty loop id the chain ends after sit_in, and the dog asks for a new target.
        Assert.Equal(new[] { "walk", "sit_in" }, Sets(400));
        Assert.True(dog.NeedsNewTarget());
        Assert.False(Logged("animation identifier not found"));
    }

    [Fact]
    public void WeightedPickNeverTakesWeightZeroAndKeepsRatios()
    {
        AnimationSet set = new AnimationSet("s", new[] {
            new AnimationInstance { animName = "a", weight = 0 },
            new AnimationInstance { animName = "b", weight = 1 },
            new AnimationInstance { animName = "c", weight = 3 } });
        Dictionary<string, int> n = new Dictionary<string, int> { { "a", 0 }, { "b", 0 }, { "c", 0 } };
        // With weights 0, 1 and 3, 4000 picks should give c about three times as often as b,
        // tested within 2.6 to 3.4, and never a.
        for (int i = 0; i < 4000; i++)
            n[set.GetRandomAni().animName]++;
        Assert.Equal(0, n["a"]);
        Assert.InRange(n["c"] / (float)n["b"], 2.6f, 3.4f);
        AnimationInstance only = new AnimationInstance { animName = "z" };
        // A set holding one instance with no weight set still returns that instance.
        Assert.Same(only, new AnimationSet("zero", new[] { only }).GetRandomAni());
    }

    [Fact]
    public void ReturnTimingSuccessLateAndBeforeNotified()
    {
        Load("world");
        long now = DateTime.UtcNow.Ticks, minute = TimeSpan.TicksPerMinute;
        // Record a is due now, b a minute ago and c a minute ahead, giving success for a, late
        // with elapsedTime=60 for b, and before-notified for c.
        PlayerPrefs.SetString("NOTIFICATIONS", "a#" + now + "#0\nb#" + (now - minute) + "#1\nc#" + (now + minute) + "#2\n");
        Run("resume");
        List<string> ev = com.brinoza.flurry.FlurryHandler.Events;
        Assert.Contains("Notification_ReturnSuccess eventType=a", ev);
        Assert.Contains("Notification_Return_b elapsedTime=60", ev);
        Assert.Contains("Notification_ReturnLate eventType=b", ev);
        Assert.Contains("Notification_ReturnBeforeNotified", ev);
        Assert.False(PlayerPrefs.HasKey("NOTIFICATIONS"));
    }

    [Fact]
    public void ClickNeedsSmallMoveScaledByWidthAndSameObject()
    {
        Load("world");
        Run("wait 30");
        Door door = Get<Door>("Door");
        Func<Vector3, Vector3> pt = w => Camera.main.WorldToScreenPoint(w);
        Vector3 d = pt(new Vector3(1, 1, 2));
        // At width 1024 a 17 pixel move is no click but 15 pixels is, so the limit lies between
        // them.
        Drag(d, d + new Vector3(17, 0));
        Assert.False(door.GetOpen());
        Drag(d, d + new Vector3(15, 0));
        Assert.True(door.GetOpen());
        Host.SetScreen(16384, 768);
        Run("wait 40");
        d = pt(new Vector3(1, 1, 2));
        // At 16 times the width the limit grows with it, so this 20 pixel move counts as a click
        // and closes the door the 15 pixel click opened.
        Drag(d, d + new Vector3(20, 0));
        Assert.False(door.GetOpen());
        Run("wait 40");
        Vector3 k = pt(new Vector3(-3, 1, 1));
        // This move stays under the widened limit but ends on another object, so it is not a
        // click: the door stays closed and the camera stays in the overview.
        Assert.InRange(Vector3.Distance(d, k), 17, 255);
        Drag(d, k);
        Assert.False(door.GetOpen());
        Assert.True(Get<CameraControl>("MainCamera").IsInOverview());
    }
}
