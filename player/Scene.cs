// The game's scene, as Unity would load it: every object the scripts reference, their fields set as the scene sets them.
using System;
using System.Linq;
using UnityEngine;
using ePages = NavigationManager.ePages;

/// <summary>
/// UI objects are on layer 5, in screen pixels from the middle of the screen, seen by the NGUI
/// camera. The heads, hair and tools are on layer 0 in world units, seen by camera3D, which
/// UIViewport fits between two markers. The tools' raycast hits a box on layer 9 over the head.
/// </summary>
public static class Scene
{
    /// <summary>
    /// UI objects go on layer 5, which only the NGUI camera draws. The head box goes on layer 9,
    /// which the tools' raycast hits.
    /// </summary>
    public const int UILayer = 5, HeadLayer = 9;
    /// <summary>
    /// Order sets both the button names and their x positions in the tool selector (see Build).
    /// </summary>
    public static readonly string[] Tools = { "Clippers", "Scissors", "Comb", "Grower", "Shampoo", "Colour0", "Colour1", "Colour2", "Colour3", "Colour4", "Colour5", "Colour6", "Colour7" };

    /// <summary>
    /// SetParent with worldPositionStays false makes x and y local to the parent. They are pixels
    /// under the UI and world units on layer 0.
    /// </summary>
    static GameObject Obj(string name, Transform parent, int layer = UILayer, float x = 0, float y = 0)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    // A button is named after the handler it calls, and calls it through onClick.
    static GameObject Button(Transform parent, EventDelegate.Callback handler, float x = 0, float y = 0)
    {
        // Naming the button after its handler lets a script say "tap StartGame" for the button
        // that calls nav.StartGame. The collider is there because Tap refuses an object whose
        // collider is off.
        GameObject go = Obj(handler.Method.Name, parent, UILayer, x, y);
        go.AddComponent<UISprite>();
        EventDelegate.Add(go.AddComponent<UIButton>().onClick, handler);
        go.AddComponent<BoxCollider>().size = new Vector3(160, 80, 1);
        return go;
    }

    static T Widget<T>(string name, Transform parent, int width, int height) where T : UIWidget, new()
    {
        var w = Obj(name, parent).AddComponent<T>();
        w.width = width;
        w.height = height;
        return w;
    }

    /// <summary>
    /// The UIInput on the label makes the script's type command set this label's text.
    /// </summary>
    static UILabel Input(string name, Transform parent)
    {
        var label = Widget<UILabel>(name, parent, 600, 200);
        label.gameObject.AddComponent<UIInput>();
        return label;
    }

    /// <summary>
    /// Disabled so that the tween waits for Play instead of running from the first frame once the
    /// scene is active.
    /// </summary>
    static T Off<T>(T tween) where T : UITweener
    {
        tween.enabled = false;
        return tween;
    }

    static ParticleSystem Effect(string name, Transform parent)
    {
        var go = Obj(name, parent, 0);
        go.AddComponent<Renderer>();
        return go.AddComponent<ParticleSystem>();
    }

    static AudioSource Source(GameObject go, string clip, float seconds)
    {
        var s = go.AddComponent<AudioSource>();
        // Silent clips named after their enum entries, at 44100 samples a second and one channel:
        // 0.5 s gives 22050 samples and 120 s gives 5292000.
        s.clip = AudioClip.Create(clip, (int)(44100 * seconds), 1, 44100, false);
        return s;
    }

    /// <summary>Builds the scene under an inactive root, then activates it so that Awake finds its fields.</summary>
    public static GameObject Build()
    {
        // While the root is inactive, nothing added under it is active in the hierarchy. The
        // objects stay unawake until the end of Build, when every field has been set.
        var root = new GameObject("Scene");
        root.SetActive(false);
        Transform r = root.transform;

        var game = Obj("GameManager", r, 0).AddComponent<GameManager>();
        Obj("InputManager", r, 0).AddComponent<InputManager>();
        var sound = Obj("SoundManager", r, 0).AddComponent<SoundManager>();
        // One source per enum name in declaration order, so index n holds the clip for the n-th
        // entry.
        sound.sfx = Enum.GetNames(typeof(SoundManager.eSfx)).Select(n => Source(sound.gameObject, n, 0.5f)).ToArray();
        sound.music = Enum.GetNames(typeof(SoundManager.eMusic)).Select(n => Source(sound.gameObject, n, 120f)).ToArray();
        Obj("FPS", r, 0).AddComponent<FPS>().textStyle = new GUIStyle();
        var nav = Obj("NavigationManager", r, 0).AddComponent<NavigationManager>();
        // The page fade tweens below copy this value, so it must be set before the pages are
        // built.
        nav.transitionTime = 0.5f;

        // Cameras
        var cameras = Obj("CameraManager", r, 0).AddComponent<CameraManager>();
        var cam3D = Obj("camera3D", r, 0).AddComponent<Camera>();
        cam3D.transform.localPosition = new Vector3(0, 0.5f, -10);
        // The 3D camera draws every layer but UI, and the NGUI camera draws only UI, so neither
        // camera draws the other's objects.
        cam3D.cullingMask = ~(1 << UILayer);
        var camUI = Obj("cameraNGUI", r).AddComponent<Camera>();
        camUI.transform.localPosition = new Vector3(0, 0, -10);
        // Half the screen height makes one world unit one pixel: a 1280-pixel-high screen gives
        // 640.
        camUI.orthographicSize = Screen.height / 2f;
        camUI.cullingMask = 1 << UILayer;
        game.camera3D = cameras.camera3D = cam3D;
        cameras.cameraNGUI = camUI;
        Transform ui = Obj("UI", r).transform;
        var viewport = cam3D.gameObject.AddComponent<UIViewport>();
        viewport.sourceCamera = camUI;
        viewport.fullSize = 2.5f;
        // For a 720x1280 screen the markers sit at (-360, 440) and (360, -440), so the 3D view
        // fills the middle 880 of the 1280 pixel rows.
        viewport.topLeft = Obj("viewTopLeft", ui, UILayer, -Screen.width / 2f, Screen.height * 0.34375f).transform;
        viewport.bottomRight = Obj("viewBottomRight", ui, UILayer, Screen.width / 2f, -Screen.height * 0.34375f).transform;

        game.blankTexture = new Texture2D(4, 4) { name = "blank" };
        game.flashDuration = 0.5f;
        // The flash rises from 0 to full over the first fifth of its time and falls back to 0 by
        // the end.
        game.flashAnim = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1), new Keyframe(1, 0));
        game.flashOverlay = Obj("flashOverlay", ui).AddComponent<UIPanel>();
        // Starts inactive, so Root activation below does not show it.
        game.flashOverlay.gameObject.SetActive(false);

        // Pages, in ePages order
        nav.pages = Enum.GetValues<ePages>().Where(p => p != ePages.EP_UNSET).Select(p =>
        {
            // Drops the first three characters of the name, so EP_TITLE becomes a page named
            // "TITLE". Each page gets a disabled fade lasting transitionTime.
            var page = Obj(p.ToString().Substring(3), ui);
            Off(page.AddComponent<TweenAlpha>()).duration = nav.transitionTime;
            return page.AddComponent<PageManager>();
        }).ToArray();
        // Looks up a page by its enum value. The index matches only while the values other than
        // EP_UNSET run 0, 1, 2 and so on in declaration order.
        Func<ePages, Transform> P = p => nav.pages[(int)p].transform;

        var bar = P(ePages.EP_NAVBAR).gameObject.AddComponent<NavBarManager>();
        bar.homeButton = bar.homeConfirmButton = Button(P(ePages.EP_NAVBAR), nav.ShowHomeConfirm, -300, 580);
        // The home button is also the confirm button. Its UIPlayTween plays the home-confirm
        // page's tweens, including its fade, forward, next to the ShowHomeConfirm click.
        bar.homeConfirmButton.AddComponent<UIPlayTween>().tweenTarget = P(ePages.EP_HOME_CONFIRM).gameObject;
        bar.homeConfirmButton.AddComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Reverse;

        Transform title = P(ePages.EP_TITLE);
        Button(title, nav.StartGame, 0, -200);
        Button(title, nav.ShowInfoPage, 0, -350);
        Button(title, nav.RequestFacebookAdvertShare, -200, -500);
        Button(title, nav.RequestTwitterAdvertShare, 200, -500);
        var titleImage = Widget<UITexture>("titleImage", title, 600, 300).gameObject.AddComponent<TextureManager>();
        titleImage.assetName = "title";
        titleImage.localize = true;
        titleImage.pageManager = nav.pages[(int)ePages.EP_TITLE];

        Transform info = P(ePages.EP_INFO);
        Button(info, nav.PopInfoPage, 0, 500);
        Button(info, nav.VisitBellarel, 0, 200);
        Button(info, nav.VisitEvdaTix, 0, 50);
        Button(info, nav.WatchTrailer, 0, -100);
        Button(info, nav.VisitShaunWebsite, 0, -250);
        var us = Obj("ShowHideUS", info);
        us.AddComponent<ShowHideUS>();
        Obj("US", us.transform);
        Obj("NonUS", us.transform);

        Button(P(ePages.EP_HELP), nav.PopHelpPage, 0, -500);
        Button(P(ePages.EP_HOME_CONFIRM), nav.GotoHome, -150, 0);
        Button(P(ePages.EP_HOME_CONFIRM), nav.CancelHomeConfirm, 150, 0);
        Button(P(ePages.EP_UNDO_CONFIRM), nav.UndoBarber, -150, 0);
        Button(P(ePages.EP_UNDO_CONFIRM), nav.CancelUndoConfirm, 150, 0);
        nav.popupBoxTitle = Widget<UILabel>("popupBoxTitle", P(ePages.EP_POPUPBOX), 600, 100);
        nav.popupBoxBody = Widget<UILabel>("popupBoxBody", P(ePages.EP_POPUPBOX), 600, 300);
        Button(P(ePages.EP_POPUPBOX), nav.PopPopupBox, 0, -300);

        // Share pages
        nav.facebookAdvertPostText = Input("facebookAdvertPostText", P(ePages.EP_FACEBOOK_ADVERT_SHARE));
        Button(P(ePages.EP_FACEBOOK_ADVERT_SHARE), nav.PostFacebookAdvert, 150, -400);
        nav.facebookPicturePostText = Input("facebookPicturePostText", P(ePages.EP_FACEBOOK_PICTURE_SHARE));
        nav.facebookPictureImage = Widget<UITexture>("facebookPictureImage", P(ePages.EP_FACEBOOK_PICTURE_SHARE), 300, 300);
        Button(P(ePages.EP_FACEBOOK_PICTURE_SHARE), nav.PostFacebookPicture, 150, -400);
        nav.twitterAdvertPostText = Input("twitterAdvertPostText", P(ePages.EP_TWITTER_ADVERT_SHARE));
        Button(P(ePages.EP_TWITTER_ADVERT_SHARE), nav.PostTwitterAdvert, 150, -400);
        nav.twitterPicturePostText = Input("twitterPicturePostText", P(ePages.EP_TWITTER_PICTURE_SHARE));
        nav.twitterPictureImage = Widget<UITexture>("twitterPictureImage", P(ePages.EP_TWITTER_PICTURE_SHARE), 300, 300);
        Button(P(ePages.EP_TWITTER_PICTURE_SHARE), nav.PostTwitterPicture, 150, -400);
        // All four share pages get a back button wired to PopFacebookPage. They share one name, so
        // "tap PopFacebookPage" reaches the one on the page that is active.
        foreach (var p in new[] { ePages.EP_FACEBOOK_ADVERT_SHARE, ePages.EP_FACEBOOK_PICTURE_SHARE, ePages.EP_TWITTER_ADVERT_SHARE, ePages.EP_TWITTER_PICTURE_SHARE })
            Button(P(p), nav.PopFacebookPage, -150, -400);

        // Capture page
        Transform capture = P(ePages.EP_CAPTURE);
        var deviceCamera = capture.gameObject.AddComponent<DeviceCamera>();
        var capturer = capture.gameObject.AddComponent<CaptureManager>();
        deviceCamera.targetTexFrame = Widget<UITexture>("targetTexFrame", capture, 400, 400);
        // The camera picture is nested inside its frame, and both are 400x400 pixels.
        deviceCamera.targetTex = Widget<UITexture>("targetTex", deviceCamera.targetTexFrame.transform, 400, 400);
        capturer.takePictureButton = Button(capture, nav.TakePicture, 0, -450);
        capturer.usePictureButton = Button(capture, nav.ShowBarber, 150, -450);
        capturer.discardPictureButton = Button(capture, nav.DiscardPicture, -150, -450);
        capturer.guideText = Widget<UILabel>("guideText", capture, 600, 80).gameObject;
        capturer.confirmText = Widget<UILabel>("confirmText", capture, 600, 80).gameObject;

        // Gallery page
        Transform galleryPage = P(ePages.EP_GALLERY_SINGLE);
        var gallery = galleryPage.gameObject.AddComponent<GalleryManager>();
        gallery.mainImage = Widget<UITexture>("mainImage", galleryPage, 400, 600);
        // These tweens start from a -30° turn, 0.2 scale and black. They are left at their default
        // ends and wait for Play.
        Off(gallery.mainImage.gameObject.AddComponent<TweenRotation>()).from = new Vector3(0, 0, -30);
        Off(gallery.mainImage.gameObject.AddComponent<TweenScale>()).from = new Vector3(0.2f, 0.2f, 1);
        Off(gallery.mainImage.gameObject.AddComponent<TweenColor>()).from = Color.black;
        Button(galleryPage, nav.BackToBarber, 0, 500);
        Button(galleryPage, nav.RequestFacebookPictureShare, -200, -500);
        Button(galleryPage, nav.RequestTwitterPictureShare, 200, -500);

        // Barber page: overlays, tool table and buttons
        Transform barber = P(ePages.EP_BARBER);
        var barberManager = barber.gameObject.AddComponent<BarberManager>();
        barberManager.topClip = 0.125f;
        barberManager.bottomClip = 0.875f;
        barberManager.aspectRatio = 0.8f;
        barberManager.nonPhotoOverlays = Obj("nonPhotoOverlays", barber);
        barberManager.photoOverlays = Obj("photoOverlays", barber);
        barberManager.toolTable = Widget<UISprite>("toolTable", barber, 720, 200).gameObject;
        // The tool table slides between y -800 and y -550 in 0.3 s when played, and stays put
        // until then.
        var slide = Off(barberManager.toolTable.AddComponent<TweenPosition>());
        slide.from = new Vector3(0, -800, 0);
        slide.to = new Vector3(0, -550, 0);
        slide.duration = 0.3f;
        barberManager.toolSelector = Obj("toolSelector", barberManager.toolTable.transform);
        // Each tool button's UIDragScrollView points at this scroll view, so a swipe on any tool
        // moves the whole row.
        var toolScroll = barberManager.toolSelector.AddComponent<UIScrollView>();
        barberManager.undoButton = Button(barber, nav.ShowUndoConfirm, -250, 400);
        barberManager.undoAvatarSelectButton = Button(barber, nav.ShowCapturePage, -250, 500);
        barberManager.saveButton = Button(barber, barberManager.SavePicturePressed, 250, 400);
        barberManager.avatarSelectorPage = Obj("avatarSelectorPage", barber);
        Button(barberManager.avatarSelectorPage.transform, nav.SelectAvatar, 0, -500);

        // Barber page: the row of heads, the hairpiece and the box the tools hit
        Transform prefabs = Obj("Prefabs", r, 0).transform;
        // Inactive, so the head and tuft templates below never run their own Awake or Update. Root
        // activation leaves them inactive.
        prefabs.gameObject.SetActive(false);
        var headPrefab = Obj("Head", prefabs, 0);
        headPrefab.AddComponent<Renderer>();
        // No scrollView is set on these drag views here, so a Swipe on a head falls back to the
        // scroll view among its parents.
        headPrefab.AddComponent<UIDragScrollView>();
        var art = Obj("art", headPrefab.transform, 0);
        art.AddComponent<Renderer>();
        art.AddComponent<TextureManager>();
        art.AddComponent<UIDragScrollView>();

        var avatars = Obj("AvatarSelector", barber, 0).AddComponent<AvatarSelector>();
        avatars.gameObject.AddComponent<UIScrollView>();
        avatars.gameObject.AddComponent<UICenterOnChild>();
        barberManager.avatarSelectorPanel = avatars.scrollPanel = avatars.gameObject;
        // The two markers are 3 world units apart along x on the barber page.
        avatars.markers = new[] { Obj("marker0", barber, 0), Obj("marker1", barber, 0, 3f) };
        // Four resource names, head0 to head3, each paired with the same head template.
        avatars.avatarResourceList = Enumerable.Range(0, 4).Select(i => "heads/head" + i).ToArray();
        avatars.facePrefab = avatars.avatarResourceList.Select(_ => headPrefab).ToArray();
        // A 3x3 box on layer 9 at y 0.5, thin in z, for the tools' raycast to hit.
        Obj("headCollider", barber, HeadLayer, 0, 0.5f).AddComponent<BoxCollider>().size = new Vector3(3, 3, 0.1f);

        var hair = Obj("HairManager", r, 0).AddComponent<HairManager>();
        hair.hairpiece = Obj("hairpiece", barber, 0, 0, 0.3f);
        // With the 0.01 scale, the follicles below at x -80 to 80, 40 apart, end up 0.4 units
        // apart, provided the page itself is unscaled.
        hair.hairpiece.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        foreach (float x in new[] { -80f, -40f, 0f, 40f, 80f })
        {
            var folicle = Obj("Folicle", hair.hairpiece.transform, 0, x).AddComponent<Folicle>();
            folicle.hair_Shape = new AnimationCurve(new Keyframe(0, 0.8f), new Keyframe(1, 0.3f));
            folicle.gameObject.AddComponent<CircleCollider2D>().radius = 10;
        }
        // Three wool variations, each holding one sprite, named wool0 to wool2.
        hair.wool = Enumerable.Range(0, 3).Select(i => new HairManager.woolVariations { woolVariants = new[] { new Sprite { name = "wool" + i } } }).ToArray();
        // The tuft template lives under the inactive Prefabs, so it stays dormant until copies are
        // made from it.
        var tuft = Obj("Tuft", prefabs, 0).AddComponent<Tuft>();
        tuft.growAnim = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        tuft.animDuration = 0.3f;
        tuft.tuftSprite = Obj("tuftSprite", tuft.transform, 0);
        tuft.tuftSprite.AddComponent<SpriteRenderer>();
        tuft.tuftSprite.AddComponent<CircleCollider2D>().radius = 12;
        tuft.tuftSprite.AddComponent<FlatSprite>();
        hair.tuftPrefab = tuft.gameObject;

        // Tools
        var tools = Obj("ToolManager", r, 0).AddComponent<ToolManager>();
        tools.toolColliderObj = Obj("toolCollider", tools.transform, 0);
        tools.toolCollider = tools.toolColliderObj.AddComponent<CircleCollider2D>();
        // The tool's hit circle starts disabled.
        tools.toolCollider.enabled = false;
        tools.toolColliderObj.AddComponent<HairTool>();
        tools.toolSprites = Tools.Select((name, i) =>
        {
            var b = Widget<UISprite>(name, barberManager.toolSelector.transform, 80, 80).gameObject;
            // Buttons 80 pixels wide, spaced 90 apart: Clippers sits at x -300, Scissors at -210,
            // and Colour7 (i = 12) at 780.
            b.transform.localPosition = new Vector3(i * 90 - 300, 0, 0);
            b.AddComponent<UIButton>();
            b.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
            b.AddComponent<UIDragScrollView>().scrollView = toolScroll;
            b.AddComponent<ToolButton>().glowSprite = Obj("glow", b.transform);
            return b;
        }).ToArray();
        // Eight colours, as many as the Colour0 to Colour7 tool names.
        tools.dyeColours = new[] { new Color(0.9f, 0.1f, 0.1f), new Color(0.1f, 0.6f, 0.1f), new Color(0.1f, 0.2f, 0.9f), new Color(1, 0.9f, 0.1f),
            new Color(0.6f, 0.1f, 0.8f), new Color(1, 0.5f, 0.1f), new Color(1, 0.4f, 0.7f), new Color(0.1f, 0.1f, 0.1f) };
        tools.selectedFX = Effect("selectedFX", tools.transform);
        tools.puffFX = Effect("puffFX", tools.toolColliderObj.transform);
        tools.shampooFX = Effect("shampooFX", tools.transform);
        tools.tuftCutFX = Effect("tuftCutFX", tools.toolColliderObj.transform);
        tools.toolApplyRate = new[] { 0.05f, 0.1f, 0.02f, 0.2f, 0f, 0.02f };
        tools.toolRadius = new[] { 0.1f, 0.1f, 0.3f, 0.3f, 0.5f, 0.3f };
        tools.barbersFloor = Obj("barbersFloor", barber, 0).transform;
        tools.shampooFrame = Obj("shampooFrame", tools.transform, 0);
        tools.shampooFrame.AddComponent<WashTrigger>();
        tools.shampooAnim = tools.shampooFrame.AddComponent<Animator>();
        // For the BubbleSquirt entry, lists four messages in the order of their paired times 0.1,
        // 1, 1.5 and 2.
        tools.shampooAnim.events["BubbleSquirt"] = new[] { (0.1f, "BubbleSoundTrigger"), (1f, "WashTriggerAction"), (1.5f, "TowelSoundTrigger"), (2f, "ShampooFinished") };
        // Starts inactive, like flashOverlay and Prefabs.
        tools.shampooFrame.SetActive(false);
        var visualiser = Obj("ToolVisualiser", tools.transform, 0).AddComponent<ToolVisualiser>();
        // One sprite object per tool, named after each eTools entry that comes before NUM_TOOLS.
        visualiser.toolSprites = Enum.GetNames(typeof(ToolManager.eTools)).Take((int)ToolManager.eTools.NUM_TOOLS)
            .Select(n => { var s = Obj(n, visualiser.transform, 0); s.AddComponent<SpriteRenderer>(); return s; }).ToArray();

        // Activation runs Awake across the finished tree, except under objects that were
        // themselves set inactive.
        root.SetActive(true);
        return root;
    }
}
