/*
 * Downloads one JSON document through the DLCLoader base class, parses it and copies its fields
 * into PlayerPrefs under fixed keys. The static flag is set after RunLoader and is cleared in
 * DoAfterLoadingPackage, so while it is set, Run ignores new calls. A transport error, a null
 * parse result or an exception while storing sets the base retry flag instead.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class RZ_RateLoader : DLCLoader
{
    private static bool __isLoading;
    
    internal static void Run(string uri)
    {
        if (__isLoading)
            return;
        var urls = new Dictionary<string, string>(1);
        urls.Add("boxPromo", uri); 
        RunLoader<RZ_RateLoader>(urls, 0.2f, 5, 5f);
        __isLoading = true;
    }
    
    protected override void DoAfterLoadingItem(string key, WWW www)
    {
        if (this._isBreakPackRequest)
        {
            return;
        }

        try
        {
            if (www == null || !string.IsNullOrEmpty(www.error))
            {
                this._isRetryLoad = true;
                return;
            }

            string _json = Encoding.UTF8.GetString(www.bytes);
            Debug.Log("From server: \n" + _json);
            RWSwithcerData _data = RZ_JSONParser.JSONParse(_json);
            
            if (_data == null)
            {
                this._isRetryLoad = true;
                return;
            }

            PlayerPrefs.SetString("FileVersion", _data.fileVersion); 

            PlayerPrefs.SetString("AppVersion", _data.appVersion);
            // Booleans are stored as 1 for true and 0 for false, here and for the later flags.
            PlayerPrefs.SetInt("IsRateThisApp", !_data.isRateThisApp ? 0 : 1);            

            // Writes one key per entry, CrossInt_0, CrossInt_1 and so on; keys left from a longer
            // earlier array are not deleted.
            for (int i = 0; i < _data.crossInt.Length; i++)
            {
                PlayerPrefs.SetInt("CrossInt_" + i, _data.crossInt[i]);
            }            

            PlayerPrefs.SetInt("IsLockItem", !_data.isLockItem ? 0 : 1);

            PlayerPrefs.SetInt("TypeOfCross", _data.typeOfCross);            
            PlayerPrefs.SetInt("IsBorderCross", !_data.isBorderCross ? 0 : 1);

            Debug.Log("In PlayerPrefs: \n" + _data);
        }
        catch
        {
            this._isRetryLoad = true;
        }
    }
    
    protected override void DoAfterLoadingPackage()
    {
        __isLoading = false;
    }
}
