using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Данные, которые хранятся в JSON (поля public и [SerializeField], JsonUtility): чтение из файла или строки, запись в файл.
/// </summary>
[Serializable]
public class MgBaseJSONData<T> where T : MgBaseJSONData<T>
{
    /// <summary>
    /// Экземпляр из JSON-файла; null, если в нем не JSON.
    /// </summary>
    public static T CreateFromFile(string path)
    {
        // File read errors, such as a missing file, are not caught here; only a parse error gives
        // null.
        return CreateFromString(File.ReadAllText(path));
    }

    /// <summary>
    /// Экземпляр из строки JSON; null, если это не JSON.
    /// </summary>
    public static T CreateFromString(string json)
    {
        try
        {
            return JsonUtility.FromJson<T>(json);
        }
        catch (Exception e)
        {
            Debug.LogWarning(("MgBaseJSONData: invalid JSON of " + typeof(T).Name + ": " + e.Message).AddTime());
            return null;
        }
    }

    /// <summary>
    /// Записывает данные в файл (папка должна существовать); false, если записать не удалось.
    /// </summary>
    public bool SaveToFile(string path, bool prettyPrint)
    {
        // A missing folder is an IOException and gives false; other exceptions, such as a null or
        // invalid path, reach the caller.
        try
        {
            File.WriteAllText(path, JsonUtility.ToJson(this, prettyPrint));
            return true;
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            Debug.LogWarning(("MgBaseJSONData: can't write '" + path + "': " + e.Message).AddTime());
            return false;
        }
    }
}
