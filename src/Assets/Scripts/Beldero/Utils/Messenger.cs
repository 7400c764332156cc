/*
 * Keeps a global table that maps each event name to one combined delegate. Listeners are added and
 * removed by name, and a broadcast calls all of them in the order they were added. Adding checks
 * that the new delegate's type matches the listeners already stored, and broadcasting checks the
 * stored type against the callback type asked for. Removing drops the name once no listener is
 * left. The table is a public static field shared by every caller.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Рассылка сообщений по имени события (0-4 аргумента).
/// Все слушатели одного события имеют одну сигнатуру; событие без слушателей удаляется из таблицы,
/// рассылка события без слушателей ничего не делает.
/// </summary>
public static class Messenger
{
    public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    #region AddListener

    public static void AddListener(string eventType, Callback handler)
    {
        OnListenerAdding(eventType, handler);
        // OnListenerAdding has already made sure the key exists, so this read cannot throw; null
        // plus the handler gives the handler alone.
        eventTable[eventType] = (Callback)eventTable[eventType] + handler;
    }

    public static void AddListener<T>(string eventType, Callback<T> handler)
    {
        OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
    }

    public static void AddListener<T, U>(string eventType, Callback<T, U> handler)
    {
        OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
    }

    public static void AddListener<T, U, V, W>(string eventType, Callback<T, U, V, W> handler)
    {
        OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V, W>)eventTable[eventType] + handler;
    }
    #endregion

    #region RemoveListener

    public static void RemoveListener(string eventType, Callback handler)
    {
        // Subtracting the last handler leaves null, which OnListenerRemoved turns into removal of
        // the key. A missing event throws from the indexer, and a handler that was never added
        // leaves the delegate unchanged.
        eventTable[eventType] = (Callback)eventTable[eventType] - handler;
        OnListenerRemoved(eventType);
    }

    public static void RemoveListener<T>(string eventType, Callback<T> handler)
    {
        eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
        OnListenerRemoved(eventType);
    }

    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler)
    {
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
        OnListenerRemoved(eventType);
    }

    public static void RemoveListener<T, U, V, W>(string eventType, Callback<T, U, V, W> handler)
    {
        eventTable[eventType] = (Callback<T, U, V, W>)eventTable[eventType] - handler;
        OnListenerRemoved(eventType);
    }
    #endregion

    #region Broadcast

    public static void Broadcast(string eventType)
    {
        // GetListeners returns null for an unknown event, so broadcasting it calls nothing.
        var callback = (Callback)GetListeners(eventType, typeof(Callback));
        if (callback != null)
        {
            callback();
        }
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        var callback = (Callback<T>)GetListeners(eventType, typeof(Callback<T>));
        if (callback != null)
        {
            callback(arg1);
        }
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        var callback = (Callback<T, U>)GetListeners(eventType, typeof(Callback<T, U>));
        if (callback != null)
        {
            callback(arg1, arg2);
        }
    }

    public static void Broadcast<T, U, V, W>(string eventType, T arg1, U arg2, V arg3, W arg4)
    {
        var callback = (Callback<T, U, V, W>)GetListeners(eventType, typeof(Callback<T, U, V, W>));
        if (callback != null)
        {
            callback(arg1, arg2, arg3, arg4);
        }
    }
    #endregion

    static void OnListenerAdding(string eventType, Delegate listenerBeingAdded)
    {
        if (!eventTable.ContainsKey(eventType))
        {
            // A new name first gets a null entry, so the caller's indexer read succeeds and any
            // delegate type is accepted.
            eventTable.Add(eventType, null);
        }
        Delegate d = eventTable[eventType];
        // Types must match exactly: a Callback<int> listener cannot join Callback<string>
        // listeners.
        if (d != null && d.GetType() != listenerBeingAdded.GetType())
        {
            throw new InvalidOperationException(string.Format(
                "Attempting to add listener with inconsistent signature for event type {0}. " +
                "Current listeners have type {1} and listener being added has type {2}",
                eventType, d.GetType().Name, listenerBeingAdded.GetType().Name));
        }
    }

    static void OnListenerRemoved(string eventType)
    {
        // Keeps names that have no listeners out of the table.
        if (eventTable[eventType] == null)
        {
            eventTable.Remove(eventType);
        }
    }

    static Delegate GetListeners(string eventType, Type callbackType)
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d))
        {
            return null;
        }
        // Exact type, not assignability: Broadcast<object> to Callback<string> listeners throws.
        if (d.GetType() != callbackType)
        {
            throw new InvalidOperationException(string.Format(
                "Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.",
                eventType));
        }
        return d;
    }
}
