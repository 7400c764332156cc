/*
 * Builds the mini gallery scene by hand and drives it with scripted touches. The carousel of item
 * boxes grows the centre one, follows pans, settles, flings and remembers its place. Pack buttons
 * scroll to their pack, and locked packs ask for the in-app view until purchases remove the locks.
 * A tap on an unlocked item fades out and starts its game, and a promo box joins the carousel.
 * Scene resets the engine first, while Loaded alone rebuilds the scene after a scene load. Finger
 * feeds one touch frame by frame.
 */
using System.Collections.Generic;
using System.Linq;
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

public class GalleryTests
{
    /// <summary>
    /// Five pack products and an all-pack. Index 0 unlocks pack 0, and the last one is used for the
    /// restore.
    /// </summary>
    static readonly string[] Products = { "com.bridetia.minilite.blue", "com.bridetia.minilite.red", "com.bridetia.minilite.orange",
        "com.bridetia.minilite.green", "com.bridetia.minilite.purple", "com.BrideTia.MiniLite.AllPack" };

    // The gallery scene (screen pixels = world units): main camera with UIContainer, "gallery" strip and the Free/Paid UIs
    // (pack buttons "pack0".."pack5"), MainSceneObject with 12 inactive items "m_<index in pack>_pet<i>" (2 per pack) with a
    // preview, a character (with a Looker) and its "_ACT" scenario; GUI, MainVoice, the runner; boxes tagged "0".."5" and the lock as prefabs.
    static MiniGalleryController Scene(params string[] unlocked)
    {
        // Scene starts from a reset engine. Loaded alone is used when earlier state, such as a
        // scene load, must survive.
        Engine.Reset();
        return Loaded(unlocked);
    }

    // The gallery scene as it comes after another scene's load.
    static MiniGalleryController Loaded(params string[] unlocked) { return Loaded(240f, unlocked); }

    // ... with boxes of the given width.
    static MiniGalleryController Loaded(float width, params string[] unlocked)
    {
        // Unlocks are set before the controller starts so it sees them. IsLockItem = 1 makes
        // locked boxes carry the lock prefab.
        Messenger.eventTable.Clear();
        foreach (string id in unlocked) InAppProducts.instance.UnlockForTest(id);
        PlayerPrefs.SetInt("IsLockItem", 1);
        // With screen pixels as world units, a 1024 x 768 screen maps screen (x, y) to world (x -
        // 512, y - 384).
        var cam = TestScene.MainCamera(384f);
        cam.gameObject.AddComponent<InputMT>();
        new GameObject("UIContainer").transform.parent = cam.transform;
        var holder = new GameObject("gallery");
        holder.transform.parent = cam.transform;
        holder.transform.position = Vector3.zero;
        var strip = new GameObject("strip");
        strip.transform.parent = holder.transform;

        var ui = new GameObject("mainUIView");
        ui.transform.parent = cam.transform;
        var free = new GameObject("Free");
        var paid = new GameObject("Paid");
        free.transform.parent = paid.transform.parent = ui.transform;
        paid.SetActive(false);
        var boxes = new GameObject[6];
        for (int p = 0; p < 6; p++)
        {
            // Each box is tagged with its pack index. The width is a parameter so the spacing test
            // can use a fractional one.
            boxes[p] = TestScene.Quad("b" + p, Vector3.zero, new Vector2(width, 320)).gameObject;
            boxes[p].tag = p.ToString();
            boxes[p].AddComponent<BoxCollider>().size = new Vector3(width, 320, 1);
            Resources.Register("b" + p, boxes[p]);
            // Pack p sits at world (-250 + 100p, -300). Screen point (562, 84) maps to (50, -300),
            // the centre of pack3.
            var button = TestScene.Quad("pack" + p, new Vector3(-250 + p * 100, -300, 0), new Vector2(80, 80), free.transform).gameObject;
            button.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
            new GameObject("icon").transform.parent = button.transform;
            button.AddComponent<MiniPackSelect>().packIndex = p;
        }
        var lockItem = new GameObject("lockItem");
        Resources.Register("lockItem", lockItem);

        var data = new GameObject("MainSceneObject");
        for (int i = 0; i < 12; i++)
        {
            // Item i is named by its place in the pack and belongs to pack i / 2: item 7 is
            // "m_1_pet7" in pack 3.
            var item = new GameObject("m_" + i % 2 + "_pet" + i);
            item.SetActive(false);
            item.transform.parent = data.transform;
            item.AddComponent<MiniItemController>().packIndex = i / 2;
            foreach (string name in new[] { "preview", "pet", "pet_ACT" })
                new GameObject(name).transform.parent = item.transform;
            item.transform.Find("pet").gameObject.AddComponent<Looker>();
            item.transform.Find("pet").gameObject.AddComponent<ScenarioPlayer>();
            // Each item's scenario lasts 1 s, which the scenario test waits on.
            TestScene.Scenario(item.transform.Find("pet_ACT").gameObject, TestScene.Clip("act", 1f));
        }

        var gui = new GameObject("GUI");
        foreach (string name in new[] { "AnimDrawGUI_New", "ChooseScriptMini", "ContourAnalyzisSettings" })
        {
            var part = new GameObject(name);
            part.transform.parent = gui.transform;
            part.SetActive(false);
        }
        new GameObject("MainVoice").AddComponent<AudioSource>();
        new GameObject("runner") { tag = "GameController" }.AddComponent<MiniGameRunner>();
        new GameObject("fading").AddComponent<Fading>();

        var gallery = strip.AddComponent<MiniGalleryController>();
        gallery.sourceBoxes = boxes;
        gallery.lockItem = lockItem;
        gallery.uiType = new[] { free, paid };
        gallery.newAdsPromo = new GameObject("newAds");
        Engine.RunFor(4.2f); // the first scroll locks taps for 4 s
        return gallery;
    }

    // One finger through the screen points (a frame each), held for some frames, then lifted.
    static void Finger(float y, int hold, params float[] xs)
    {
        // Each x gets a frame, then the last x is repeated for `hold` more frames. Finger(384, 0,
        // 512) is a one-frame tap at screen centre, where the active box sits.
        foreach (float x in xs.Concat(Enumerable.Repeat(xs.Last(), hold)))
        {
            Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(x, y) });
            Engine.Frame();
        }
        // The lift takes its own frame so a release is seen.
        Input.ClearTouches();
        Engine.Frame();
    }

    /// <summary>
    /// Boxes keep their creation order as children even when they move.
    /// </summary>
    static Transform Box(MiniGalleryController gallery, int i) { return gallery.transform.GetChild(i); }

    [Fact]
    public void CarouselGrowsTheCentreItemFollowsAPanSettlesAndFlingsBySwipesAndSavesItsPlace()
    {
        var gallery = Scene();
        // Child 0 of a box is the lock and child 1 the item copy; the Looker is stripped from the
        // copy.
        Transform item0 = Box(gallery, 0).GetChild(1);
        Assert.Equal(12, gallery.transform.childCount);
        Assert.Same(GameObject.Find("MainSceneObject").transform.GetChild(0).gameObject, item0.GetComponent<MiniItemController>().source);
        Assert.Empty(item0.GetComponentsInChildren<Looker>(true));
        Assert.Same(Box(gallery, 0).gameObject, gallery.activeItem);
        Assert.Equal(0f, Box(gallery, 0).position.x, 2);
        Assert.Equal(1.2f, Box(gallery, 0).localScale.x, 4);
        Assert.Equal(1f, Box(gallery, 1).localScale.x, 4);

        // a slow drag of 96 px (the first 24 px before the pan is recognised), held: the strip follows the finger
        Finger(384, 20, 512, 500, 488, 476, 464, 452, 440, 428, 416);
        // The finger moved 96 px left, and the box followed it at least 60 px.
        Assert.True(Box(gallery, 0).position.x < -60f);
        Engine.RunFor(0.6f); // a short push settles on the next item
        Assert.Same(Box(gallery, 1).gameObject, gallery.activeItem);
        Assert.Equal(0f, Box(gallery, 1).position.x, 2);

        // At 32 px a frame the swipe counts as a fling and moves the carousel from box 1 to box 3.
        Finger(384, 0, 512, 480, 448); // a fast swipe left: 1920 px/s flings two items
        Engine.RunFor(0.6f);
        Assert.Same(Box(gallery, 3).gameObject, gallery.activeItem);
        Assert.Equal(0f, Box(gallery, 3).position.x, 2);

        gallery.gameObject.SetActive(false);
        // Box 3 is item 1 of pack 1 (3 / 2 = 1, 3 % 2 = 1), saved when the strip is disabled.
        Assert.Equal(1, PlayerPrefs.GetInt("MG_packIdx"));
        Assert.Equal(1, PlayerPrefs.GetInt("MG_boxIdx"));
    }

    [Fact]
    public void PackButtonScrollsToItsPackAndIsSelected()
    {
        var gallery = Scene();
        var button = GameObject.Find("pack3");
        Finger(84, 0, 562);
        Engine.RunFor(1f);
        // Pack 3's first box is 3 x 2 = 6. The selected button hides its own renderer and scales
        // its icon to 1.2.
        Assert.Same(Box(gallery, 6).gameObject, gallery.activeItem);
        Assert.Equal(0f, Box(gallery, 6).position.x, 2);
        Assert.False(button.GetComponent<Renderer>().enabled);
        Assert.Equal(1.2f, button.transform.GetChild(0).localScale.x);
        Assert.True(GameObject.Find("pack0").GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void LockedPacksAskForTheInAppViewAndPurchasesRemoveTheLocksAndAllOfThemSwitchToThePaidUI()
    {
        var gallery = Scene();
        // Nothing is unlocked, so every box and the all-pack button carry a lock.
        Assert.All(Enumerable.Range(0, 12), i => Assert.Equal("lockItem", Box(gallery, i).GetChild(0).name));
        Assert.NotNull(GameObject.Find("pack5").transform.Find("lockItem"));
        string asked = null;
        Messenger.AddListener<string, GameObject>("mg_iapCreateUIView", (product, container) => asked = product + " in " + container.name);
        Finger(384, 0, 512);
        // The tap on the locked box asks for the first product's view in the UIContainer. The
        // gallery itself opens nothing and starts no item.
        Assert.Equal("com.bridetia.minilite.blue in UIContainer", asked);
        Assert.Equal("lockItem", Box(gallery, 1).GetChild(0).name); // unpaid: nothing unlocks
        Assert.False(MiniGalleryController.isRunningItem);
        Assert.False(AppState.instance.isShowUIView);
        Assert.Equal(0, GameObject.Find("UIContainer").transform.childCount);

        InAppProducts.instance.UnlockForTest(Products[0]);
        // After product 0 is unlocked and its purchase broadcast, only pack 0's boxes (0 and 1)
        // and its button lose the lock; box 2 of pack 1 keeps it.
        Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Purchase, Products[0], true, "");
        Engine.Frame();
        Assert.NotEqual("lockItem", Box(gallery, 1).GetChild(0).name);
        Assert.Equal("lockItem", Box(gallery, 2).GetChild(0).name);
        Assert.Null(GameObject.Find("pack0").transform.Find("lockItem"));
        Assert.NotNull(GameObject.Find("pack1").transform.Find("lockItem"));

        foreach (string id in Products) InAppProducts.instance.UnlockForTest(id);
        Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Restore, Products[5], true, "");
        // With everything owned, the restore leads within 1.1 s to the Free UI switched off and
        // the Paid UI on, with no locks left.
        Engine.RunFor(1.1f);
        Assert.False(GameObject.Find("mainUIView").transform.Find("Free").gameObject.activeSelf);
        Assert.True(GameObject.Find("Paid").activeSelf);
        Assert.All(Enumerable.Range(0, 12), i => Assert.NotEqual("lockItem", Box(gallery, i).GetChild(0).name));
    }

    [Fact]
    public void TapOnAnUnlockedItemFadesOutCleansTheMenuAndStartsItsGame()
    {
        Engine.Reset();
        AppState.instance.uiViewMode = MageAppUIViewMode.InAppView; // a view still open as the gallery's scene loads
        SceneManager.LoadScene(1);
        Engine.Frame();
        // Product 0 is unlocked, so the centre item of pack 0 is playable.
        Loaded(Products[0]);
        Finger(384, 0, 512);
        Assert.True(MiniGalleryController.isRunningItem);
        GameObject source = GameObject.Find("MainSceneObject").transform.GetChild(0).gameObject;
        // Starting the item strips its controller from the source object.
        Assert.Null(source.GetComponent<MiniItemController>());

        Engine.RunFor(3.05f);
        // About 3 s in, the screen is opaque and the gallery still exists; 0.1 s later the gallery
        // and menu are gone.
        Assert.Equal(1f, GUI.color.a, 3);
        Assert.NotNull(GameObject.Find("gallery"));
        Engine.RunFor(0.1f);
        Assert.Null(GameObject.Find("gallery"));
        Assert.Null(GameObject.Find("mainUIView"));
        // The game's final animation is set to EndDraw in the scenario globals.
        Assert.Equal("EndDraw", ScenarioPlayer.global_vars["finalanim"]);
        Assert.False(source.activeSelf);

        Engine.RunFor(0.6f);
        // The fade back in reveals the pet, its GUI parts, and one CountPers event for pet0.
        Assert.Equal(0f, GUI.color.a);
        Assert.True(source.transform.Find("pet").gameObject.activeInHierarchy);
        Assert.True(GameObject.Find("ChooseScriptMini").activeSelf);
        Assert.True(GameObject.Find("AnimDrawGUI_New").activeSelf);
        Assert.Equal(1, Analytics.SentEvents.Single(e => e.name == "CountPers").data["pet0"]);
    }

    [Fact]
    public void ActiveItemPlaysItsScenarioByItselfAndAgainOnTheNextTurn()
    {
        var gallery = Scene();
        // The scenario copy is instantiated under the item's sandBox, which starts empty.
        Transform sandBox = Box(gallery, 0).GetChild(1).Find("sandBox");
        Assert.Equal(0, sandBox.childCount);
        var played = new List<float>();
        Messenger.AddListener(ScenarioStages.Stage_End.EventName, () => played.Add(Time.time));
        for (int i = 0; i < 600 && sandBox.childCount == 0; i++) Engine.Frame(); // a turn comes every 5 to 7.5 s, checked every second
        Assert.Equal("pet_ACT(Clone)", sandBox.GetChild(0).name);
        Assert.True(sandBox.GetChild(0).GetComponent<ScenarioPlayer>().isActiveAndEnabled);
        Engine.RunFor(1.05f); // its 1 s scenario ended: the copy is removed
        Assert.Single(played);
        Assert.Equal(0, sandBox.childCount);
        Engine.RunFor(9f);
        // 9 s covers the longest wait of 7.5 s plus the 1 s check, so a second turn must have
        // played.
        Assert.Equal(2, played.Count);
    }

    [Fact]
    public void PromoBoxJoinsTheCarouselAndWrappedBoxesKeepTheirSpacingWhateverTheBoxWidth()
    {
        Engine.Reset();
        PlayerPrefs.SetString("PromoPosition", "1,0,0,0,0"); // a promo after the first pack
        Resources.Register("svc-cross-promotion/google-prefab-drawing-ico-1-en", TestScene.Quad("icon", Vector3.zero, Vector2.one).gameObject);
        Resources.Register("svc-cross-promotion/google-prefab-drawing-banner-1-en", new GameObject("banner"));
        CrossManager.instance.SetNumberOfPromosForLanguage(MageAppUILang.none, 1);
        CrossManager.instance.LoadPromoForCurrentLanguage();
        // A fractional width checks that wrapping keeps the spacing exact.
        var gallery = Loaded(240.5f);
        // The promo box is added after the 12 item boxes, as child 12.
        Assert.Equal(13, gallery.transform.childCount);
        Transform promo = Box(gallery, 12);
        Assert.NotNull(promo.GetComponentInChildren<PromoIconCopy>());

        Finger(384, 0, 512, 544, 576); // a swipe right: the last boxes wrap round to the left
        Engine.RunFor(0.6f);
        var boxes = Enumerable.Range(0, 13).Select(i => Box(gallery, i)).OrderBy(b => b.position.x).ToList();
        // Ordered by x, the promo sits right after box 1, the last of pack 0.
        Assert.Same(promo, boxes[boxes.IndexOf(Box(gallery, 1)) + 1]);
        Assert.All(Enumerable.Range(1, 12), i => Assert.Equal(boxes[1].position.x - boxes[0].position.x, boxes[i].position.x - boxes[i - 1].position.x, 2));
    }
}
