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
        SysUtilsProxy.installedApps.Clear();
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
        Assert.Equal(new[] { "com.example.puzzles", "market://details?id=com.example.drawinglite",
            "market://details?id=com.example.drawing", "com.example.drawinglite", "com.example.drawing" }, Application.OpenedURLs);
        Assert.True(links.AppIsInstalled("drawing"));
    }

    [Fact]
    public void OpenAppLinkButtonGoesToTheStoreBehindTheGateAndFollowsAnInstallAfterPause()
    {
        Fresh();
        WidgetsTests.Ui();
        int passed = 0;
        Messenger.AddListener("mg_pgSuccess", () => passed++);
        var local = new GameObject("local");
        var store = new GameObject("store");
        var go = new GameObject("link");
        go.SetActive(false);
        var button = go.AddComponent<OpenAppLinkButton>();
        button.appKey = "drawing";
        button.localAppLink = local;
        button.storeAppLink = store;
        button.widgetSettings.parentalGate = true;
        go.SetActive(true);
        Engine.Frame();
        Assert.True(store.activeSelf);
        Assert.False(local.activeSelf);

        go.SendMessage("OnMouseDownMT");
        WidgetsTests.TapAnswer(false);
        Assert.Empty(Application.OpenedURLs);
        go.SendMessage("OnMouseDownMT");
        WidgetsTests.TapAnswer(true);
        Assert.Equal(new[] { "market://details?id=com.example.drawinglite" }, Application.OpenedURLs);
        Assert.Equal(1, passed);

        SysUtilsProxy.installedApps.Add("com.example.drawinglite");
        Engine.Pause(true);
        Engine.Pause(false);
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
        Input.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(Vector3.zero) });
        Engine.Frame();
        Assert.Null(UnityEngine.Object.FindObjectOfType<ParentalGate>());
        Assert.Equal(new[] { "market://details?id=com.example.drawinglite" }, Application.OpenedURLs);
    }
}
