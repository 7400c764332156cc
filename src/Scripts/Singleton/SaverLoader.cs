/*
 * Stores JSON strings by name both as <name>.json in Application.persistentDataPath and in
 * PlayerPrefs under the same key, reading the file first and PlayerPrefs as a fallback.
 */
using UnityEngine;
using System.IO;
using System;
public class SaverLoader 
{
    private static string _jsonStr;

    private static bool IsFileFound(string fileName)
    {
        string[] files = Directory.GetFiles(Application.persistentDataPath, fileName + ".json");
        if (files.Length == 0)
            return false;

        return true;
    }

    /// <summary>
    /// Without isReplace an existing file is kept and true returned, and an existing PlayerPrefs
    /// value replaces jsonStr, so a missing file is rebuilt from PlayerPrefs; PlayerPrefs is
    /// updated only after the file write succeeds, and a failed write returns false.
    /// </summary>
    public static bool SaveData(string jsonStr, string fileName, bool isReplace)
    {
        if (PlayerPrefs.HasKey(fileName))
        {
            if (!isReplace)
                jsonStr = PlayerPrefs.GetString(fileName);
        }

        if (!isReplace && IsFileFound(fileName))
        {
            return true;
        }

        try
        {
            using (StreamWriter sw = new StreamWriter(Path.Combine(Application.persistentDataPath, fileName + ".json"), false, System.Text.Encoding.Default))
            {
                sw.WriteLine(jsonStr);
            }
            PlayerPrefs.SetString(fileName, jsonStr);
            return true;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            return false;
        }
    }

    /// <summary>
    /// When neither the file nor the key exists, the reader throws and null is returned; an empty
    /// file yields an empty string.
    /// </summary>
    public static string LoadData(string fileName)
    {
        string json = string.Empty;
        if (!IsFileFound(fileName) && PlayerPrefs.HasKey(fileName))
        {
            return PlayerPrefs.GetString(fileName, null);
        }
        try
        {
            using (StreamReader reader = new StreamReader(Path.Combine(Application.persistentDataPath, fileName + ".json"), System.Text.Encoding.Default))
            {
                json = reader.ReadToEnd();
            }

            return json;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            return null;
        }
    }

}
