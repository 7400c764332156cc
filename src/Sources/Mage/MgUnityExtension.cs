using System;
using System.Collections.Generic;
using Mage;
using UnityEngine;

/// <summary>
/// Расширения для логов, перечислений, словарей и иерархии объектов.
/// </summary>
public static class MgUnityExtension
{
    /// <summary>
    /// Сообщение с временем игры в начале.
    /// </summary>
    public static string AddTime(this string message)
    {
        return "[" + Time.time.ToString("F3") + "] " + message;
    }

    public static string ConvertToString<TEnum>(this TEnum value) where TEnum : struct, Enum
    {
        return value.ToString();
    }

    /// <summary>
    /// Магазин для активной платформы, если задан std.
    /// </summary>
    public static MageAppStore AutoDetect(this MageAppStore store)
    {
        if (store != MageAppStore.std)
        {
            return store;
        }
        return MgUnityHelper.platform == MageAppPlatform.ios ? MageAppStore.apple : MageAppStore.google;
    }

    /// <summary>
    /// Дочерний объект с именем name на любой глубине (и неактивный).
    /// </summary>
    public static GameObject FindChild(this GameObject parent, string name)
    {
        Transform found = parent.transform.Find(name);
        if (found != null)
        {
            return found.gameObject;
        }
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            GameObject child = FindChild(parent.transform.GetChild(i).gameObject, name);
            if (child != null)
            {
                return child;
            }
        }
        return null;
    }

    public static TValue SafeGet<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue defValue)
    {
        TValue value;
        return dict.TryGetValue(key, out value) ? value : defValue;
    }

    public static void SafeSet<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
    {
        dict[key] = value;
    }

    /// <summary>
    /// Заполняет словарь значением defValue для каждого значения перечисления;
    /// при overwrite заменяет и уже заданные.
    /// </summary>
    public static Dictionary<TKey, TValue> DefValueForEnumKey<TKey, TValue>(this Dictionary<TKey, TValue> dict,
        TValue defValue, bool overwrite) where TKey : struct, Enum
    {
        foreach (TKey key in Enum.GetValues(typeof(TKey)))
        {
            if (overwrite || !dict.ContainsKey(key))
            {
                dict[key] = defValue;
            }
        }
        return dict;
    }
}
