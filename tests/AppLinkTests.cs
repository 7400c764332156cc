/*
 * Checks how app links open. AppDomainController chooses between an installed app's package id and
 * a store uri, by build type and by which packages are installed. OpenAppLinkButton does the same
 * behind the parental gate, and swaps its local and store objects when an install shows up after a
 * pause. SysUtilsProxy.installedApps lists the installed packages, and Application.OpenedURLs
 * records each open in order.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AppLinkTests
{
    static void Fresh()
    {
        Engine.Reset();
        Messenger.eventTable.Clear();
    }

    [Fact]
    public void AppDomainControllerOpensTheInstalledAppOrItsStorePage()
    {
        Fresh();
        SysUtilsProxy.installedApps.Add("com.example.puzzles");
        var links = AppDomainController.instance;
        Assert.True(links.AppIsInstalled("puzzles"));
        Assert.False(links.AppIsInstalled("drawing"));
        Assert.False(links.AppIsInstalled("unknown"));

        Assert.True(links.GoAppLink("puzzles")); // freemium, installed
        Assert.True(links.GoAppLink("drawing")); // neither paid nor free installed: the free build goes to the free app
        Assert.False(links.GoAppLink("unknown"));
        FieldInfo appType = typeof(AppSettings.AppInformation).GetField("_activeAppType", BindingFlags.NonPublic | BindingFlags.Instance);
        appType.SetValue(AppSettings.instance.appInfo, MageAppType.paid);
        // The build type is restored to free in finally, so an exception cannot leave the shared
        // AppSettings.instance as paid.
        try
        {
            links.GoAppLink("drawing"); // paidToPaid: the paid build goes to the paid app
            SysUtilsProxy.installedApps.Add("com.example.drawinglite");
            links.GoAppLink("drawing");
            SysUtilsProxy.installedApps.Add("com.example.drawing");
            links.GoAppLink("drawing");
        }
        finally
        {
            appType.SetValue(AppSettings.instance.appInfo, MageAppType.free);
        }
        // The calls in order: puzzles is installed and opens by its id. The free build sends
        // drawing to the lite store page. The paid build opens the paid store page when nothing is
        // installed, the lite app once lite is installed, and the paid app once both are. The
        // unknown key returns false and adds nothing.
        Assert.Equal(new[] { "com.example.puzzles", "market://details?id=com.example.drawinglite",
            "market://details?id=com.example.drawing", "com.example.drawinglite", "com.example.drawing" }, Application.OpenedURLs);
        Assert.True(links.AppIsInstalled("drawing"));
    }

    // An app link button under the gate's answers, at x, its fields set before Awake as a scene would hold them.
    static OpenAppLinkButton Link(string appKey, float x, bool gated, Action<OpenAppLinkButton> setup = null)
    {
        var go = new GameObject(appKey);
        go.SetActive(false);
        go.transform.position = new Vector3(x, -3, 0);
        go.AddComponent<BoxCollider>();
        var button = go.AddComponent<OpenAppLinkButton>();
        button.appKey = appKey;
        button.widgetSettings.parentalGate = gated;
        setup?.Invoke(button);
        go.SetActive(true);
        return button;
    }

    [Fact]
    public void OpenAppLinkButtonGoesToTheStoreBehindTheGateAndFollowsAnInstallAfterPause()
    {
        Fresh();
        var container = WidgetsTests.Ui();
        container.transform.localPosition = new Vector3(0, 0, 5); // the views stand in front of the scene
        var banner = new GameObject("banner"); // a view whose background takes touches, where the gate's answers come
        banner.transform.SetParent(container.transform, false);
        banner.AddComponent<BoxCollider>().size = new Vector3(8, 2, 1);
        var other = Link("puzzles", 3f, false);
        int passed = 0;
        Messenger.AddListener("mg_pgSuccess", () => passed++);
        var local = new GameObject("local");
        var store = new GameObject("store");
        var button = Link("drawing", 0f, true, b =>
        {
            b.localAppLink = local;
            b.storeAppLink = store;
        });
        // drawinglite is not installed yet, so after a frame the button shows its store object and
        // hides the local one.
        Engine.Frame();
        Assert.True(store.activeSelf);
        Assert.False(local.activeSelf);

        WidgetsTests.Tap(button);
        WidgetsTests.Tap(button); // beside the answers: nothing behind the gate is pressed
        WidgetsTests.Tap(other);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ParentalGate>());
        Assert.Empty(Application.OpenedURLs);
        WidgetsTests.TapAnswer(false);
        Assert.Empty(Application.OpenedURLs);
        WidgetsTests.Tap(button);
        // Only a right answer opens the store page, and mg_pgSuccess is broadcast once, as counted
        // by the listener above.
        WidgetsTests.TapAnswer(true);
        Assert.Equal(new[] { "market://details?id=com.example.drawinglite" }, Application.OpenedURLs);
        Assert.Equal(1, passed);

        SysUtilsProxy.installedApps.Add("com.example.drawinglite");
        Engine.Pause(true);
        Engine.Pause(false);
        // The install is picked up between 2.9 and 3.1 s after resuming: the store object still
        // shows at 2.9 s and the local one has replaced it by 3.1 s.
        Engine.RunFor(2.9f);
        Assert.True(store.activeSelf);
        Engine.RunFor(0.2f);
        Assert.True(local.activeSelf);
        Assert.False(store.activeSelf);
    }

    [Fact]
    public void OpenAppLinkButtonOnATvOpensWithoutTheGate()
    {
        Fresh();
        SysUtilsProxy.isTV = true;
        TestScene.MainCamera();
        new GameObject("input").AddComponent<InputMT>();
        var go = new GameObject("link");
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        var button = go.AddComponent<OpenAppLinkButton>();
        button.appKey = "drawing";
        button.widgetSettings.parentalGate = true;
        go.SetActive(true);
        // The touch lands on the screen point of the world origin, where the button's collider
        // sits. With isTV set, one frame opens the store page with no gate, though parentalGate is
        // on.
        Input.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(Vector3.zero) });
        Engine.Frame();
        Assert.Null(UnityEngine.Object.FindObjectOfType<ParentalGate>());
        Assert.Equal(new[] { "market://details?id=com.example.drawinglite" }, Application.OpenedURLs);
    }
}
