// Stand-in for the native device plugin SysUtilsProxy (Android): whether it is a TV (a phone unless the host says so), the API level, the screen diagonal in inches from Screen's size and dpi, installed apps from a set the host fills, opening an app through Application.OpenURL.
using System.Collections.Generic;
using UnityEngine;

public static class SysUtilsProxy
{
	/// <summary>The local app URIs (as MgCommonUtils.GetAppLocalUri gives them) of the apps installed on the device; the host fills it.</summary>
	public static readonly HashSet<string> installedApps = new HashSet<string>();

	/// <summary>Android API level of the device; the host may set it.</summary>
	public static int apiLevel = 28;

	/// <summary>An Android TV; the host may set it.</summary>
	public static bool isTV;

	/// <summary>Screen diagonal in inches.</summary>
	public static float screenSize
	{
		get
		{
			return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
		}
	}

	public static bool AppIsInstalled(string uri)
	{
		return installedApps.Contains(uri);
	}

	public static void OpenApp(string uri, bool newTask)
	{
		Application.OpenURL(uri);
	}

	// Engine.Reset: the device the host set goes back to a phone.
	internal static void Reset()
	{
		installedApps.Clear();
		apiLevel = 28;
		isTV = false;
	}
}
