/*
 * Loads, saves and queries the cross-promotion configuration, which holds per-language priority
 * lists of app tags and a set of app bundle descriptions. CreateInstanceFromSavedData first tries
 * the JSON saved under the persistent data folder, then a text asset shipped in Resources, and
 * finally falls back to an empty instance. SaveToFile writes back to that same local path.
 * GetTagsListForLanguage turns one language's priority list into the matching valid bundles, in
 * priority order. AppBundleInfo builds the icon and banner asset bundle names and decides through
 * IsLegit whether an app may be promoted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{

[Serializable]
public class CrossPromoState : MgBaseJSONData<CrossPromoState>
{
	/// <summary>
	/// Used both as the subfolder under persistent data and as the folder prefix inside Resources.
	/// </summary>
	public const string nestedFolder = "svc-cross-promotion";
	/// <summary>
	/// Appended to the asset name, so changing it renames the local, Resources and remote files
	/// together.
	/// </summary>
	public const int revision = 1;
	[SerializeField]
	public string _schemaVersion = "20170725";

	[Serializable]
	public class PriorityListEntry
	{
		[SerializeField]
		private MageAppUILang _lang;
		[SerializeField]
		private string[] _tags;

		public MageAppUILang lang { get { return _lang; } }
		public string[] tags { get { return _tags; } }
	}

	/// <summary>
	/// Picks the priority entry for lang and falls back to the entry whose lang is
	/// MageAppUILang.none. For example, a request for a language with no entry, when an entry for
	/// none lists ["a","b"], resolves tags a and b. Returns an empty list, never null, when there
	/// are no priorities, no matching entry or no tags.
	/// </summary>
	public List<AppBundleInfo> GetTagsListForLanguage(MageAppUILang lang)
	{
		List<AppBundleInfo> result = new List<AppBundleInfo>();
		if (_priorities == null || _priorities.Length == 0)
			return result;
		PriorityListEntry requestedList = _priorities.FirstOrDefault(item => item.lang == lang);
		if (requestedList == null)
			requestedList = _priorities.FirstOrDefault(item => item.lang == MageAppUILang.none);
		if (requestedList == null || requestedList.tags == null || requestedList.tags.Length == 0)
			return result;

		// Repeated tags are dropped so the same bundle is not added twice.
		List<string> tags = requestedList.tags.Distinct().ToList();
		foreach (string elem in tags)
		{
			// When several bundles share a tag, only the first is considered.
			AppBundleInfo bundleInfo = _bundles.FirstOrDefault(app => app.appTag == elem);
			// The language check uses the requested lang even when the fallback entry was chosen,
			// so fallback tags can still be filtered out.
			if (bundleInfo != null && bundleInfo.itemIsValid && bundleInfo.IsLanguageAvailable(lang))
				result.Add(bundleInfo);
		}
		return result;
	}

	#region Version

	[SerializeField]
	public int _codeVersion;

	public bool IsEqualVersion(int configVersion)
	{
		return _codeVersion == configVersion;
	}

	/// <summary>
	/// A null state never counts as equal.
	/// </summary>
	public bool IsEqualVersion(CrossPromoState otherState)
	{
		if (otherState == null)
			return false;
		return IsEqualVersion(otherState._codeVersion);
	}

	#endregion

	#region Local/Remote application paths and file names

	/// <summary>
	/// Joins the detected store name, the lowercased class name and revision, e.g.
	/// "&lt;store&gt;-crosspromostate-1". It is recomputed on every read.
	/// </summary>
	private static string assetName { get { return MgUnityExtension.ConvertToString(MgUnityExtension.AutoDetect(MageAppStore.std)) + "-" + 
		nameof(CrossPromoState).ToLower() + "-" + revision.ToString();} }
	private static string _assetName = null;
	/// <summary>
	/// Cached on first read, so the store detected then is used for the rest of the run.
	/// </summary>
	public static string assetNameWithExtension
	{
		get
		{
			if (_assetNameWithExtension == null)
				_assetNameWithExtension = assetName + ".json";
			return _assetNameWithExtension;
		}
	}
	private static string _assetNameWithExtension = null;
	
	/// <summary>
	/// Has no extension because Resources.Load takes paths without one.
	/// </summary>
	private static string _defaultResourcesUri { get { return nestedFolder + "/" + assetName; } }
	public static string localUri
	{
		get
		{
			if (_localUri == null)
				_localUri = Application.persistentDataPath + "/" + nestedFolder + "/" + assetNameWithExtension;
			return _localUri;
		}
	}
	private static string _localUri = null;
	/// <summary>
	/// With appTag "foo" this gives "app-config/release/foo/&lt;asset&gt;.json". A null or empty
	/// tag gives the shared path without a tag folder.
	/// </summary>
	public static string BuildRemoteUri(string appTag = "")
	{
		string locationCommonUri = "app-config/release/";
		if (!string.IsNullOrEmpty(appTag))
			return locationCommonUri + appTag + "/" + assetNameWithExtension;
		else
			return locationCommonUri + assetNameWithExtension;
	}

	#endregion

	[SerializeField]
	private PriorityListEntry[] _priorities;
	[SerializeField]
	private AppBundleInfo[] _bundles;

	public static CrossPromoState CreateInstanceFromSavedData()
	{
		CrossPromoState result = null;
		// A null result from the file load falls through to the Resources copy.
		if (!string.IsNullOrEmpty(localUri) && File.Exists(localUri))
			result = CreateFromFile(localUri);
		if (result == null)
		{
			TextAsset asset = Resources.Load<TextAsset>(_defaultResourcesUri);
			if (asset != null)
				result = CreateFromString(Encoding.UTF8.GetString(asset.bytes));
		}
		if (result == null)
			return new CrossPromoState();
		else
			return result;
	}

	/// <summary>
	/// Creates the folder first, because on a first save the directory under persistent data may
	/// not exist yet.
	/// </summary>
	public bool SaveToFile()
	{
		string crossPromoLocalFolder = Application.persistentDataPath + "/" + nestedFolder;
		if (!Directory.Exists(crossPromoLocalFolder))
			Directory.CreateDirectory(crossPromoLocalFolder);
		return SaveToFile(localUri, true);
	}
}

[Serializable]
public class AppBundleInfo
{
	public string appTag { get { return _appTag; } }

	public bool itemIsValid
	{
		get
		{ 
			// A bundle is usable only with both bundle codes, a tag and at least one language.
			return !string.IsNullOrEmpty(_icoBundleCode) && !string.IsNullOrEmpty(_bannerBundleCode) && !string.IsNullOrEmpty(_appTag) && _languages != null && _languages.Length > 0;
		}
	}
	public bool IsLanguageAvailable(MageAppUILang lang)
	{
		// Expects _languages to be non-null. GetTagsListForLanguage checks itemIsValid before
		// calling this.
		return _languages.Any(supportedLang => supportedLang == lang);
	}

	[SerializeField]
	private string _appTag;
    

	[SerializeField]
	private string _icoBundleCode = string.Empty;
	[SerializeField]
	private string _bannerBundleCode = string.Empty;

	[SerializeField]
	private MageAppUILang[] _languages;

    /// <summary>
    /// Rejects the running app's own tag and apps already installed, forcing a fresh install check.
    /// Otherwise it defers to the language list.
    /// </summary>
    public bool IsLegit(MageAppUILang lang)
    {
        if (appTag == AppSettings.instance.appInfo.appTag)
        {
            return false;
        }

        if(GlobalSingletonBehaviour<AppDomainController>.instance.AppIsInstalled(appTag, true))
        {
            return false;
        }
        return IsLanguageAvailable(lang);
    }

	public string GetIconAssetBundleName(MageAppUILang lang)
	{
		return GetAssetBundleName(CrossConstants.defaultIcoBundleName, _icoBundleCode, lang);
	}

	public string GetBannerAssetBundleName(MageAppUILang lang)
	{
		return GetAssetBundleName(CrossConstants.defaultBannerBundleName, _bannerBundleCode, lang);
	}

	/// <summary>
	/// Produces
	/// "&lt;store&gt;-&lt;prefab&gt;-&lt;appTag&gt;-&lt;type&gt;-&lt;code&gt;-&lt;lang&gt;", with
	/// the enum name of lang as the last part.
	/// </summary>
	private string GetAssetBundleName(string bundleType, string bundleCode, MageAppUILang lang)
	{
		return string.Format(
			"{0}-{1}-{2}-{3}-{4}-{5}", 
			MgUnityExtension.AutoDetect(MageAppStore.std), 
			CrossConstants.defaultPrefabBundleName, 
			appTag, 
			bundleType, 
			bundleCode, 
			lang.ToString());
	}
}
}
