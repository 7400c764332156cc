using System;
using UnityEngine;

/// <summary>
/// Версии и коды сборки, ссылки на приложения, соотношение сторон экрана.
/// </summary>
public static class MgCommonUtils
{
    /// <summary>
    /// Версия из строки "major.minor.build.revision" (недостающие части - 0).
    /// </summary>
    public static Version GetAppVersion(string version)
    {
        string[] parts = version.Split('.');
        int[] numbers = new int[4];
        for (int i = 0; i < parts.Length && i < numbers.Length; i++)
        {
            numbers[i] = int.Parse(parts[i]);
        }
        return new Version(numbers[0], numbers[1], numbers[2], numbers[3]);
    }

    /// <summary>
    /// Код версии ассетов: major.minor.build -> MMmmbb (1.2.3 -> 10203).
    /// </summary>
    public static int GetAssetBundleCode(Version version)
    {
        return version.Major * 10000 + version.Minor * 100 + version.Build;
    }

    /// <summary>
    /// Код сборки (bundle version code): код ассетов и ревизия (1.2.3.4 -> 1020304).
    /// </summary>
    public static int GetAppBundleCode(Version version)
    {
        return GetAssetBundleCode(version) * 100 + version.Revision;
    }

    /// <summary>
    /// Страница приложения в магазине.
    /// </summary>
    public static string GetAppStoreUri(string bundleId)
    {
        return "market://details?id=" + bundleId;
    }

    /// <summary>
    /// Адрес установленного приложения на устройстве (Android: имя пакета).
    /// </summary>
    public static string GetAppLocalUri(string appId)
    {
        return appId;
    }

    /// <summary>
    /// Открывает страницу приложения в магазине.
    /// </summary>
    public static void GetAppInStore(string appId)
    {
        Application.OpenURL(GetAppStoreUri(appId));
    }

    /// <summary>
    /// Соотношение сторон камеры (без камеры - экрана).
    /// </summary>
    public static MageAppAspectRatio GetAspectRatio(Camera camera)
    {
        float ratio = camera != null ? camera.aspect : (float)Screen.width / Screen.height;
        if (ratio > 1)
        {
            if (ratio >= 1.9f)
            {
                return MageAppAspectRatio.Aspect19by9;
            }
            if (ratio >= 1.7f)
            {
                return MageAppAspectRatio.Aspect16by9;
            }
            if (ratio >= 1.59f)
            {
                return MageAppAspectRatio.Aspect16by10;
            }
            if (ratio >= 1.49f)
            {
                return MageAppAspectRatio.Aspect3by2;
            }
            if (ratio >= 1.28f)
            {
                return MageAppAspectRatio.Aspect4by3;
            }
            if (ratio >= 1.2f)
            {
                return MageAppAspectRatio.Aspect5by4;
            }
        }
        else
        {
            if (ratio >= 0.79f)
            {
                return MageAppAspectRatio.Aspect5by4;
            }
            if (ratio >= 0.74f)
            {
                return MageAppAspectRatio.Aspect4by3;
            }
            if (ratio >= 0.65f)
            {
                return MageAppAspectRatio.Aspect3by2;
            }
            if (ratio >= 0.61f)
            {
                return MageAppAspectRatio.Aspect16by10;
            }
            if (ratio >= 0.545f)
            {
                return MageAppAspectRatio.Aspect16by9;
            }
            if (ratio >= 0.44f)
            {
                return MageAppAspectRatio.Aspect19by9;
            }
        }
        return MageAppAspectRatio.AspectOthers;
    }
}
