// The scenes: objects, components and the field values a scene file would hold.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// These must match the cases in Build, because Program checks the scene argument against this
    /// list before Build runs.
    /// </summary>
    public static readonly string[] Names = { "world", "ui", "store", "stars" };
    /// <summary>
    /// Maps each name to the first object created with it, for the built scene; Prefab removes
    /// prefab parts. Commands.Where searches from these objects when GameObject.Find fails.
    /// </summary>
    public static readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();
    /// <summary>
    /// NEWS_URL in the environment overrides the default, and it is read once when the class is
    /// first used.
    /// </summary>
    public static string NewsUrl = System.Environment.GetEnvironmentVariable("NEWS_URL") ?? "http://127.0.0.1:8765/news.txt";

    /// <summary>
    /// Systems creates these anew on each build, and the FontManager entries share them.
    /// </summary>
    static Font cooper, georgia;

    public static void Build(string _scene)
    {
        // Cleared before loading so no entries from an earlier build remain. Everything is created
        // inside the callback given to Host.LoadScene, Systems first and then the scene's own
        // objects.
        Objects.Clear();
        Host.LoadScene(() =>
        {
            Systems();
            switch (_scene)
            {
                case "world": World(); break;
                case "ui": Ui(); break;
                case "store": Store(); break;
                case "stars": Stars(); break;
                // Program never reaches this, because it rejects unknown names first.
                default: throw new System.ArgumentException("unknown scene: " + _scene);
            }
        });
    }

    /// <summary>
    /// The parent is set before localPosition, so _pos is relative to the parent, or to the world
    /// when there is none. A later object with an already indexed name is still created and
    /// returned but not indexed.
    /// </summary>
    static GameObject Obj(string _name, GameObject _parent = null, Vector3 _pos = default(Vector3))
    {
        GameObject go = new GameObject(_name);
        if (_parent != null)
            go.transform.parent = _parent.transform;
        go.transform.localPosition = _pos;
        if (!Objects.ContainsKey(_name))
            Objects[_name] = go;
        return go;
    }

    static T Add<T>(GameObject _go) where T : Component
    {
        return _go.AddComponent<T>();
    }

    /// <summary>
    /// Call this only after every child is built, because the walk covers the hierarchy as it is at
    /// that moment, inactive parts included. An index entry is removed only if it points to this
    /// very object, so a same-named object elsewhere stays.
    /// </summary>
    static GameObject Prefab(GameObject _root)
    {
        Host.Prefab(_root);
        foreach (Transform t in _root.GetComponentsInChildren<Transform>(true))
            if (Objects.ContainsKey(t.name) && Objects[t.name] == t.gameObject)
                Objects.Remove(t.name);
        return _root;
    }

    static Texture2D Tex(string _name)
    {
        // Looks under "tex/" in Resources. Resources.Load returns null for a missing asset, and
        // the cast keeps that null.
        return (Texture2D)Resources.Load("tex/" + _name);
    }

    static AnimationClip Clip(string _name, float _length)
    {
        // Only the name and the length are set.
        return new AnimationClip { name = _name, length = _length };
    }

    /// <summary>
    /// The collider goes on a new child object on the given layer, not on _parent itself. World
    /// uses layer 8 for the kennel, door and ball colliders and layer 0 for the camera area and the
    /// roof.
    /// </summary>
    static BoxCollider Box(string _name, GameObject _parent, Vector3 _center, Vector3 _size, int _layer)
    {
        GameObject go = Obj(_name, _parent);
        go.layer = _layer;
        BoxCollider box = Add<BoxCollider>(go);
        box.center = _center;
        box.size = _size;
        return box;
    }

    /// <summary>
    /// The z defaults differ by helper: UI and GuiTex use 0, UITex and Button use 1, and Text
    /// always uses 2.
    /// </summary>
    static UIElement UI(string _name, GameObject _parent, float _x, float _y, int _z = 0)
    {
        UIElement e = Add<UIElement>(Obj(_name, _parent));
        e.position = new Vector2(_x, _y);
        e.zIndex = _z;
        return e;
    }

    static GUITexture GuiTex(string _name, GameObject _parent, float _x, float _y, string _tex, int _z = 0)
    {
        UIElement e = UI(_name, _parent, _x, _y, _z);
        GUITexture t = Add<GUITexture>(e.gameObject);
        t.texture = Tex(_tex);
        return t;
    }

    static UITexture UITex(string _name, GameObject _parent, float _x, float _y, string _tex, int _z = 1)
    {
        UITexture t = Add<UITexture>(UI(_name, _parent, _x, _y, _z).gameObject);
        t.texture = Tex(_tex);
        return t;
    }

    static UITextField Text(string _name, GameObject _parent, float _x, float _y, float _w, float _h, string _text, string _locaId = "")
    {
        // Every Text is CooperBlack at size 24, white and centered, at z 2.
        UITextField t = Add<UITextField>(UI(_name, _parent, _x, _y, 2).gameObject);
        t.font = FontName.CooperBlack;
        t.desiredFontSize = 24;
        t.fontColor = Color.white;
        t.align = TextAnchor.MiddleCenter;
        t.dimension = new Vector2(_w, _h);
        t.text = _text;
        t.startupLocaId = _locaId;
        return t;
    }

    static UIButton Button(string _name, GameObject _parent, float _x, float _y, bool _onGUI, GameObject _target, string _callback, string _label)
    {
        UIElement e = UI(_name, _parent, _x, _y, 1);
        UIButton b = Add<UIButton>(e.gameObject);
        b.textureIdle = Tex("button_idle");
        b.texturePressed = Tex("button_pressed");
        b.useOnGUI = _onGUI;
        // A null label skips the label text, while "" still creates an empty one, as BuyButton
        // does. The label child is named _name + "Label" and is sized 128 by 48 at the button's
        // origin.
        if (_label != null)
            Text(_name + "Label", e.gameObject, 0, 0, 128, 48, _label);
        // The listener is set for ButtonClick with _target and _callback. ButtonB passes a null
        // target and sets targetByUniqueName afterward instead.
        EventListener l = Add<EventListener>(e.gameObject);
        l.target = _target;
        l.callback = _callback;
        l.eventType = CustomEvent.ButtonClick;
        return b;
    }

    static FontInstance Font(FontName _name, Font _font, int _size)
    {
        return new FontInstance { name = _name, font = _font, size = _size };
    }

    static AdjustIoHandler.AdjustIoEvent AdjustEvent(string _name, string _token)
    {
        return new AdjustIoHandler.AdjustIoEvent { eventName = _name, tokenAndroidFull = _token };
    }

    static QualityEntry Quality(string _name, int _memory)
    {
        return new QualityEntry { name = _name, requiredMemory = _memory };
    }

    static AnimationInstance Anim(string _name, int _weight, AudioClip _sound = null)
    {
        return new AnimationInstance { animName = _name, weight = _weight, sound = _sound };
    }

    // systems: in every scene, first
    static void Systems()
    {
        Add<FingerGestures>(Obj("FingerGestures"));
        Add<FocusManager>(Obj("FocusManager"));
        UIScaleManager scale = Add<UIScaleManager>(Obj("UIScaleManager"));
        scale.targetScreenWidth = 1024;
        scale.targetScreenHeight = 768;
        LocaManager loca = Add<LocaManager>(Obj("LocaManager"));
        // Two supported locales, with "en" set as the current one; the mapping gives a requested
        // "lb" the used locale "de".
        loca.supportedLocales = new[] { "en", "de" };
        loca.mappings = new[] { new LocaManager.LocaMapping { requestedLoca = "lb", usedLoca = "de" } };
        loca.locale = "en";
        cooper = new Font { name = "CooperBlack" };
        georgia = new Font { name = "Georgia" };
        FontManager fonts = Add<FontManager>(Obj("FontManager"));
        fonts.referenceSize = 24;
        // CooperBlack is listed at 24 and 48 and Georgia at 32, against a reference size of 24;
        // the Text and UITextLine helpers both ask for 24.
        fonts.fonts = new[] { Font(FontName.CooperBlack, cooper, 24), Font(FontName.CooperBlack, cooper, 48), Font(FontName.Georgia, georgia, 32) };
        Add<SoundPlayer>(Obj("SoundPlayer")).clips = new[] { new AudioClip { name = "click" }, new AudioClip { name = "door_open" }, new AudioClip { name = "door_lock" } };
        AdjustIoHandler adjust = Add<AdjustIoHandler>(Obj("AdjustIoHandler"));
        adjust.appTokenAndroidFull = "adjust_app_token_full";
        adjust.customEvents = new[] { AdjustEvent("AdBanner", "adjust_adbanner_full"), AdjustEvent("CrossPromo", "adjust_crosspromo_full") };
        Quality quality = Add<Quality>(Obj("Quality"));
        // requiredMemory rises through 0, 64 and 256 from low to high.
        quality.qualitySettings = new[] { Quality("low", 0), Quality("medium", 64), Quality("high", 256) };
        quality.checkEachNFrames = 100;
        GameObject notifications = Obj("NotificationManager");
        Add<NotificationManager>(notifications);
        // Created as a child of NotificationManager; its delaySeconds of 3600 is one hour.
        RandomNotification daily = Add<RandomNotification>(Obj("DailyNotification", notifications));
        daily.flurryEventType = "daily";
        daily.locaIds = new[] { "NOTIFICATION_1", "NOTIFICATION_2", "NOTIFICATION_3" };
        daily.delaySeconds = 3600;
        // NewsSystem, its News GUI and the ScreenOverlay share one object. The news command calls
        // NewsSystem.ShowNews, and newsUrl is taken from NewsUrl, so NEWS_URL reaches it here.
        GameObject newsObj = Obj("NewsSystem");
        NewsSystem news = Add<NewsSystem>(newsObj);
        news.appid = 100;
        news.newsUrl = NewsUrl;
        News gui = Add<News>(newsObj);
        gui.styleBtnClose = new GUIStyle { fixedWidth = 64, fixedHeight = 64 };
        gui.styleBtnLink = new GUIStyle { fixedWidth = 620, fixedHeight = 200 };
        gui.offsetBtnImage = new Vector2(0, 20);
        gui.offsetBtnClose = new Vector2(10, 10);
        ScreenOverlay overlay = Add<ScreenOverlay>(newsObj);
        overlay.texture = Tex("overlay");
        overlay.fadeTime = 0.5f;
    }

    // world: camera, viewpoints, door with a blocking rect over its top, ball, dog, roof, lamp, marker, hint, label
    static void World()
    {
        // A root-level box centered at y 8 and sized 40 by 20 by 40, so it spans x and z from -20
        // to 20 and y from -2 to 18. CameraMove gets it together with heights 4 to 13.
        BoxCollider area = Box("CameraArea", null, new Vector3(0, 8, 0), new Vector3(40, 20, 40), 0);
        GameObject overview = Obj("Overview", null, new Vector3(0, 10, -10));
        CameraTarget overviewTarget = Add<CameraTarget>(overview);
        overviewTarget.rotation = new Vector3(50, 0, 0);
        overviewTarget.offset = Vector3.zero;

        // The camera starts at the Overview object's position and 50-degree rotation.
        // CameraControl.Start then snaps to moveTarget through InstantlySetTarget.
        GameObject cam = Obj("MainCamera", null, new Vector3(0, 10, -10));
        cam.transform.eulerAngles = new Vector3(50, 0, 0);
        Add<Camera>(cam);
        CameraControl control = Add<CameraControl>(cam);
        control.moveTarget = overviewTarget;
        CameraMove move = Add<CameraMove>(cam);
        move.cameraArea = area;
        move.minHeight = 4;
        move.maxHeight = 13;
        Add<ClickRayCast>(cam);

        GameObject kennel = Viewpoint("Kennel", new Vector3(-3, 0, 1));
        GameObject garden = Viewpoint("Garden", new Vector3(4, 0, 4));
        // Each viewpoint's next and prev both point at the other, which forms a two-item ring in
        // either direction.
        kennel.GetComponent<GameObjectLinkedList>().next = garden;
        kennel.GetComponent<GameObjectLinkedList>().prev = garden;
        garden.GetComponent<GameObjectLinkedList>().next = kennel;
        garden.GetComponent<GameObjectLinkedList>().prev = kennel;
        Add<ClickBehaviorZoomTo>(kennel);
        // Only the kennel gets ClickBehaviorZoomTo and a collider, while both viewpoints get
        // SwipeBehaviorZoomTo from Viewpoint.
        Box("KennelCollider", kennel, new Vector3(0, 1, 0), new Vector3(2, 2, 2), 8);

        GameObject door = Obj("Door", null, new Vector3(1, 0, 2));
        Add<Animation>(door);
        Door doorScript = Add<Door>(door);
        // The one-second open and close clips are handed to the Door script, not added to the
        // door's Animation.
        doorScript.animOpen = Clip("open", 1);
        doorScript.animClose = Clip("close", 1);
        Box("DoorCollider", door, new Vector3(0, 1, 0), new Vector3(1.5f, 2, 0.3f), 8);

        GameObject marker = Obj("BallMarker", null, new Vector3(3, 0, -3));
        GameObject ball = Obj("Ball", null, new Vector3(3, 0.5f, -3));
        Add<Rigidbody>(ball).drag = 2;
        // The ball's force target is the marker, which sits at the same x and z.
        Add<FingerForce>(ball).forceTarget = marker;
        Box("BallCollider", ball, Vector3.zero, Vector3.one, 8);

        GameObject bowl = Obj("Bowl", null, new Vector3(2, 0, -6));
        // These set ids must name sets in the dog's AnimationQueue: walk, sit_in, sit_loop and
        // sit_out are all added below.
        TargetObject bowlTarget = Add<TargetObject>(bowl);
        bowlTarget.stopDistance = 0.5f;
        bowlTarget.moveSpeed = 0.1f;
        bowlTarget.animQueueSetIdApproach = "walk";
        bowlTarget.animQueueSetIdIn = "sit_in";
        bowlTarget.animQueueSetIdLoop = "sit_loop";
        bowlTarget.animQueueSetIdOut = "sit_out";
        bowlTarget.loopCount = 2;
        GameObject dog = Obj("Dog", null, new Vector3(-3, 0, -5));
        Animation anim = Add<Animation>(dog);
        // Clips are registered under their own names so that AnimationInstance names such as "sit"
        // match them. "bark" appears with its sound in both the idle and sit_loop sets.
        foreach (AnimationClip c in new[] { Clip("idle", 2), Clip("walk", 1), Clip("sit", 1), Clip("bark", 1) })
            anim.AddClip(c, c.name);
        AudioClip bark = new AudioClip { name = "bark" };
        AnimationQueue queue = Add<AnimationQueue>(dog);
        queue.idleOnComplete = true;
        queue.anims.Add(new AnimationSet("idle", new[] { Anim("idle", 3), Anim("bark", 1, bark) }));
        queue.anims.Add(new AnimationSet("walk", new[] { Anim("walk", 1) }));
        queue.anims.Add(new AnimationSet("sit_in", new[] { Anim("sit", 1) }));
        queue.anims.Add(new AnimationSet("sit_loop", new[] { Anim("sit", 2), Anim("bark", 1, bark) }));
        queue.anims.Add(new AnimationSet("sit_out", new[] { Anim("idle", 1) }));
        TargetFollower follower = Add<TargetFollower>(dog);
        follower.moveOnPlane = true;
        follower.target = bowlTarget;

        GameObject roof = Obj("Roof", null, new Vector3(-3, 2.2f, 1));
        Add<MeshRenderer>(roof);
        // Roof and lamp differ only in AlphaMode, CameraFade for the roof and Pulse for the lamp,
        // and each has a MeshRenderer on the same object.
        Add<AlphaBlender>(roof).mode = AlphaMode.CameraFade;
        Box("RoofCollider", roof, Vector3.zero, new Vector3(2.5f, 0.3f, 2.5f), 0);
        GameObject lamp = Obj("Lamp", null, new Vector3(4, 2, 5));
        Add<MeshRenderer>(lamp);
        Add<AlphaBlender>(lamp).mode = AlphaMode.Pulse;
        Add<MoveToFinger>(Obj("Marker", null, new Vector3(0, 0, 0)));
        Add<StayInactive>(Obj("Hint", null, new Vector3(0, 1, 0)));

        GameObject gui = Obj("GUI");
        UITextField label = Text("KennelLabel", gui, 0, 0, 160, 40, "Kennel", "LABEL_KENNEL");
        UIBlockingRect blocker = Add<UIBlockingRect>(UI("DoorBlocker", gui, 515, 555).gameObject);
        blocker.width = 80;
        blocker.height = 40;
        Highlight highlight = Add<Highlight>(Obj("KennelHighlight", kennel));
        highlight.uitext = label;
        highlight.distanceRange = 0.25f;
    }

    static GameObject Viewpoint(string _name, Vector3 _pos)
    {
        GameObject go = Obj(_name, null, _pos);
        CameraTarget target = Add<CameraTarget>(go);
        // Both viewpoints share rotation 30 about x and offset (0, 3, -5), against 50 degrees and
        // a zero offset for Overview.
        target.rotation = new Vector3(30, 0, 0);
        target.offset = new Vector3(0, 3, -5);
        Add<FixedCamera>(go);
        Add<GameObjectLinkedList>(go);
        Add<SwipeBehaviorZoomTo>(go);
        return go;
    }

    // ui: buttons, animated panel, slider, blocking rect, blinking pinned top right, progress bar, logo, texts, plug-in testers
    static void Ui()
    {
        GameObject gui = Obj("GUI");
        Text("Title", gui, 312, 700, 400, 50, "", "LABEL_TITLE");
        UILocalizedTexture logo = Add<UILocalizedTexture>(UI("Logo", gui, 20, 690).gameObject);
        logo.resourceNameLocaleAsStar = "logo_*";

        GUITexture panel = GuiTex("Panel", gui, 600, 300, "panel");
        // ButtonA targets this panel with ToggleAnimation, and ButtonB names it through the unique
        // name "Panel".
        UIAnimation panelAnim = Add<UIAnimation>(panel.gameObject);
        panelAnim.moveTimeSeconds = 1;
        panelAnim.startOffset = Vector2.zero;
        panelAnim.endOffset = new Vector2(-350, 0);
        Text("PanelText", panel.gameObject, 0, 60, 256, 40, "panel");

        Button("ButtonA", gui, 600, 560, false, panel.gameObject, "ToggleAnimation", "toggle");
        Button("ButtonB", gui, 800, 560, true, null, "Hide", "hide").GetComponent<EventListener>().targetByUniqueName = "Panel";
        // Its z of 10 is the highest zIndex in this scene, and its size comes from its GUITexture.
        Add<UIBlockingRect>(GuiTex("Blocker", gui, 850, 520, "panel", 10).gameObject).useSizeFromGUITexture = true;

        UIElement slider = UI("Slider", gui, 100, 80);
        GUITexture handle = GuiTex("SliderHandle", slider.gameObject, 0, 0, "slider", 1);
        UIButtonSlider sliderScript = Add<UIButtonSlider>(slider.gameObject);
        // The handle is a child GuiTex at z 1, and its UIElement is handed to the slider.
        sliderScript.handleUIElement = handle.GetComponent<UIElement>();
        sliderScript.textureIdle = Tex("slider");
        sliderScript.texturePressed = Tex("button_pressed");
        sliderScript.slideDistance = 300;
        sliderScript.maxValue = 4;
        sliderScript.startValue = 1;

        UIElement blinker = UI("Blinker", gui, 0, 0);
        // Pinned to the right and top; the dot child is placed at (-74, -68).
        blinker.alignX = UIAlignX.Right;
        blinker.alignY = UIAlignY.Top;
        UIBlinking blinking = Add<UIBlinking>(blinker.gameObject);
        blinking.blinkingObject = GuiTex("BlinkerDot", blinking.gameObject, -74, -68, "badge").gameObject;
        blinking.blinking = true;
        blinking.blinkTime = 0.5f;

        UIElement progress = UI("Progress", gui, 400, 80);
        UIProgressBar bar = Add<UIProgressBar>(progress.gameObject);
        progress.guiTexture.texture = Tex("bar");
        bar.fill = 0.5f;
        bar.icon = GuiTex("ProgressIcon", progress.gameObject, -18, -8, "badge", 1).GetComponent<UIElement>();

        UITextLine line = Add<UITextLine>(UI("TextLine", gui, 100, 400).gameObject);
        line.labelLocaId = "LABEL_HELLO";
        line.font = FontName.Georgia;
        line.desiredFontSize = 24;
        line.fontColor = Color.white;
        line.dimension = new Vector2(300, 40);

        UITest test = Add<UITest>(Obj("UITestLabel", gui));
        test.text = "ui test label";
        test.dimension = new Rect(0, 0, 200, 40);
        test.fontName = FontName.CooperBlack;
        test.alignX = AlignX.Center;
        test.alignY = AlignY.Bottom;
        test.textAlign = TextAnchor.MiddleCenter;

        Add<GetFreeMemoryPluginTester>(Obj("FreeMemoryPluginTester"));
        GameObject rate = Obj("RateMyAppPluginTester");
        // RateMyApp and its tester share one object.
        Add<RateMyAppPluginTester>(rate);
        Add<RateMyApp>(rate);
    }

    // store: full/free item store, store popup with its element prefab, restore button, badge, ad list
    static void Store()
    {
        // The full game is non-consumable and the treats are consumable. Both become prefabs
        // through Product and are listed in AvailableItemsFull.
        GameObject full = Product("ItemFullGame", "fullgame", "trk_full", "ITEM_FULLGAME", "ITEM_FULLGAME_PRICE_3", false);
        GameObject treats = Product("ItemTreats", "treats", "trk_treats", "ITEM_TREATS", "ITEM_TREATS_PRICE_1", true);
        // Commands.Target refuses any object that carries an ItemStore component.
        FullFreeItemStore store = Add<FullFreeItemStore>(Obj("ItemStore"));
        store.AvailableItemsFull = new List<GameObject> { full, treats };

        GameObject element = Add<UIElement>(Obj("StoreElement")).gameObject;
        StoreElement storeElement = Add<StoreElement>(element);
        storeElement.icon = UITex("Icon", element, 0, 0, "icon");
        storeElement.buyButton = Button("BuyButton", element, 400, 8, false, element, "OnClicked", "");
        storeElement.descriptionText = Text("Description", element, 80, 0, 300, 64, "");
        storeElement.purchasedIcon = UITex("Purchased", element, 446, 14, "badge");
        // Called after every child is made, so Icon, BuyButton, its label, Description and
        // Purchased leave the index together with the element.
        Prefab(element);

        GameObject popupObj = Obj("StorePopup");
        StorePopup popup = Add<StorePopup>(popupObj);
        popup.container = UI("StoreContainer", popupObj, 150, 560);
        popup.verticalScrolling = true;
        popup.elementPrefab = storeElement;
        // The message popup sits at z 5 and gets its own text child below.
        popup.messagePopup = GuiTex("StoreMessage", popupObj, 384, 300, "panel", 5).GetComponent<UIElement>();
        Text("StoreMessageText", popup.messagePopup.gameObject, 0, 60, 256, 40, "");

        GameObject gui = Obj("GUI");
        Button("RestoreButton", gui, 40, 40, false, popupObj, "RestoreTransactions", "restore");
        // ShopReadCounter goes on the text object itself.
        Add<ShopReadCounter>(Text("ShopBadge", gui, 950, 700, 36, 36, "").gameObject);

        GameObject banner = Add<UIElement>(Obj("AdBanner")).gameObject;
        AdScrollableListElement bannerElement = Add<AdScrollableListElement>(banner);
        // The ad button has no label and targets the banner itself with OnClicked.
        bannerElement.button = Button("AdButton", banner, 0, 0, true, banner, "OnClicked", null);
        Prefab(banner);
        GameObject adObj = Obj("AdList");
        AdScrollableList ads = Add<AdScrollableList>(adObj);
        ads.container = UI("AdContainer", adObj, 200, 300);
        ads.bannerPrefab = bannerElement;
    }

    /// <summary>
    /// "ITEM_TREATS" gives NameLocaId "ITEM_TREATS_NAME" and DescriptionLocaId "ITEM_TREATS_DESC",
    /// while the price id is passed whole. The root is returned after Prefab, so products stay out
    /// of the index.
    /// </summary>
    static GameObject Product(string _name, string _sku, string _tracking, string _loca, string _priceLocaId, bool _consumable)
    {
        StoreItemComponent item = Add<StoreItemComponent>(Obj(_name));
        item.googleSKU = _sku;
        item.trackingIdGoogle = _tracking;
        item.NameLocaId = _loca + "_NAME";
        item.DescriptionLocaId = _loca + "_DESC";
        item.priceLocaId = _priceLocaId;
        item.Icon = Tex("icon");
        item.Consumable = _consumable;
        return Prefab(item.gameObject);
    }

    // stars: purchasable list popup with its element prefab and three items
    static void Stars()
    {
        GameObject element = Add<UIElement>(Obj("StarsElement")).gameObject;
        PurchasableListElement e = Add<PurchasableListElement>(element);
        // BgDefault and BgCompleted share the origin at z 0, and IconStar, IconStarFulfilled and
        // Checkbox all share (150, 12).
        e.bgDefault = UITex("BgDefault", element, 0, 0, "panel", 0);
        e.bgCompleted = UITex("BgCompleted", element, 0, 0, "panel", 0);
        // A button without a label that targets the element itself with OnClicked.
        e.bgFulfilled = Button("BgFulfilled", element, 270, 56, false, element, "OnClicked", null);
        e.icon = UITex("Icon", element, 10, 80, "icon");
        e.iconNew = UITex("IconNew", element, 0, 130, "badge");
        e.nameText = Text("Name", element, 80, 110, 170, 40, "");
        e.descriptionText = Text("Description", element, 80, 60, 170, 40, "");
        e.starsText = Text("Stars", element, 80, 10, 60, 40, "");
        e.iconStar = UITex("IconStar", element, 150, 12, "badge");
        e.iconStarFulfilled = UITex("IconStarFulfilled", element, 150, 12, "badge");
        e.iconCheckbox = UITex("Checkbox", element, 150, 12, "badge");
        // Called after all children exist, so every part of the element leaves the index.
        Prefab(element);

        GameObject popupObj = Obj("PurchasableListPopup");
        PurchasableListPopup popup = Add<PurchasableListPopup>(popupObj);
        popup.container = UI("StarsContainer", popupObj, 150, 520);
        popup.verticalScrolling = true;
        popup.elementOffset = -250;
        popup.elementPrefab = e;
        // Items are children of the popup and stay indexed. The prices 5, 10 and 20 stand against
        // a money of 12, which is above the first two and below the third.
        popup.items = new[] { Item("ItemBall", popupObj, "STAR_ITEM_1", 5), Item("ItemCollar", popupObj, "STAR_ITEM_2", 10), Item("ItemBasket", popupObj, "STAR_ITEM_3", 20) };
        popup.money = 12;
    }

    static PurchasableItem Item(string _name, GameObject _parent, string _loca, int _price)
    {
        PurchasableItem item = Add<PurchasableItem>(Obj(_name, _parent));
        // "STAR_ITEM_2" gives "STAR_ITEM_2_NAME" and "STAR_ITEM_2_DESC". Unlike Product, there is
        // no Prefab call.
        item.locaId = _loca + "_NAME";
        item.descrId = _loca + "_DESC";
        item.price = _price;
        item.icon = Tex("icon");
        return item;
    }
}
