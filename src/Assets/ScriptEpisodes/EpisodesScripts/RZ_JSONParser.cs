/*
 * Holds a set of app switches with built-in defaults and fills them from a JSON string through
 * JSONObject. Each known key that is present overrides its default and each absent key keeps it.
 * If anything throws during parsing, the error message is logged and null is returned instead of a
 * partly filled record. ToString formats the fields for logging.
 */
using UnityEngine;

[System.Serializable]
public class RWSwithcerData
{
    public string fileVersion;  
    public string appVersion;
    public bool isRateThisApp;    
    public int firstRate;    
    public int viewRate;
    public bool isLockItem;
    public int rateType;    
    public int typeOfCross;
    public bool isBorderCross;

    /// <summary>
    /// The parser copies exactly crossInt.Length entries, which is five with the default array.
    /// </summary>
    public int[] crossInt = new int[5];

    public RWSwithcerData()
    {
        this.fileVersion = "1.0.0";
        this.appVersion = "1.3.3";
        this.isRateThisApp = true;
        this.firstRate = 2;
        this.viewRate = 4;
        this.crossInt = new[] { 0, 0, 0, 0, 0 };
        this.isLockItem = false;
        this.rateType = 1;
        this.typeOfCross = 1;
        this.isBorderCross = true;
    }

    /// <summary>
    /// Each entry is followed by ", ", so the default array prints as "CrossInt: [ 0, 0, 0, 0, 0,
    /// ]".
    /// </summary>
    public override string ToString()
    {
        string crossIntText = string.Empty;
        for (int i = 0; i < this.crossInt.Length; i++)
        {
            crossIntText += crossInt[i] + ", ";
        }
        return "{\n" + "  FileVersion: " +
               this.fileVersion + "\n  AppVersion: " +
               this.appVersion + "\n  IsRateThisApp: " +
               this.isRateThisApp + "\n  FirstRate: " +
               this.firstRate + "\n  ViewRate: " +
               this.viewRate + "\n  CrossInt: [ " +
               crossIntText + " ]" + "\n  TypeOfCross: " +
               this.typeOfCross + "\n  IsBorderCross: " +
               this.isBorderCross + "\n  IsLockItem: " +
               this.isLockItem + "\n}";
    }
}

public class RZ_JSONParser
{
    /// <summary>
    /// Callers must handle a null result, which stands for unparseable input rather than for
    /// default values.
    /// </summary>
    public static RWSwithcerData JSONParse(string jsonString)
    {              
        RWSwithcerData tmpData = new RWSwithcerData();
        try
        {
            JSONObject jsonObject = new JSONObject(jsonString);
            if (jsonObject.HasField("FileVersion"))
            {
                tmpData.fileVersion = jsonObject["FileVersion"].str;
            }

            if (jsonObject.HasField("AppVersion"))
            {
                tmpData.appVersion = jsonObject["AppVersion"].str;
            }

            if (jsonObject.HasField("IsRateThisApp"))
            {
                tmpData.isRateThisApp = jsonObject["IsRateThisApp"].b;
            }            

            if (jsonObject.HasField("FirstRate"))
            {
                tmpData.firstRate = (int)jsonObject["FirstRate"].i;
            }

            if (jsonObject.HasField("ViewRate"))
            {
                tmpData.viewRate = (int)jsonObject["ViewRate"].i;
            }

            // Only the first five elements of "CrossInt1333" are read; if indexing a shorter array
            // throws, the catch below turns the whole result into null.
            if (jsonObject.HasField("CrossInt1333"))
            {                
                for (int i = 0; i < tmpData.crossInt.Length; i++)
                {
                    tmpData.crossInt[i] = (int)jsonObject["CrossInt1333"][i].i;
                }
            }
            
            if (jsonObject.HasField("IsLockItem"))
            {
                tmpData.isLockItem = jsonObject["IsLockItem"].b;
            }

            if (jsonObject.HasField("RateType"))
            {
                tmpData.rateType = (int)jsonObject["RateType"].i;
            }            

            if (jsonObject.HasField("TypeOfCross"))
            {
                tmpData.typeOfCross = (int)jsonObject["TypeOfCross"].i;
            }

            if (jsonObject.HasField("IsBorderCross"))
            {
                tmpData.isBorderCross = jsonObject["IsBorderCross"].b;
            }
        }
        catch (System.Exception _ex)
        {
            Debug.Log(_ex.Message);
            return null;
        }
        return tmpData;
    }
}
