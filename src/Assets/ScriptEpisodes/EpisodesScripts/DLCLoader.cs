/*
 * Downloads a set of keyed URLs one after another from a coroutine on its own object. Each item's
 * answer goes to a subclass, or null if the item timed out, and the subclass may ask for that item
 * again or for the remaining items to be skipped. The subclass is then told the package is done,
 * and the object destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class DLCLoader : MonoBehaviour
{
    /// <summary>
    /// Set by DoAfterLoadingItem to ask for the same item again; cleared before every try so that a
    /// retry must be requested each time.
    /// </summary>
    protected bool _isRetryLoad;
    /// <summary>
    /// Set by a subclass, or after an item's last failed try, to skip all remaining items.
    /// </summary>
    protected bool _isBreakPackRequest;

    private Dictionary<string, string> _urls;
    private float _delay;
    private int _tryCount;
    private float _timeout;

    protected static void RunLoader<T>(Dictionary<string, string> urls, float delay, int tryCount, float timeout) where T : DLCLoader
    {
        GameObject go = new GameObject(typeof(T).Name);
        // Keeps the loader across scene loads so a scene change does not stop the download
        // coroutine.
        DontDestroyOnLoad(go);
        T loader = go.AddComponent<T>();
        loader._urls = urls;
        loader._delay = delay;
        loader._tryCount = tryCount;
        loader._timeout = timeout;
        loader.StartCoroutine(loader.LoadPackage());
    }

    private IEnumerator LoadPackage()
    {
        yield return new WaitForSeconds(_delay);

        foreach (KeyValuePair<string, string> item in _urls)
        {
            int tries = 0;
            // With tryCount 3 and a retry asked for every time, three requests are made; a
            // tryCount of zero or less still makes one.
            do
            {
                tries++;
                _isRetryLoad = false;
                WWW www = new WWW(item.Value);
                float startTime = Time.realtimeSinceStartup;
                // Real time is measured, so the timeout still runs out when Time.timeScale is
                // zero.
                while (!www.isDone && Time.realtimeSinceStartup - startTime < _timeout)
                {
                    yield return null;
                }

                if (www.isDone)
                {
                    DoAfterLoadingItem(item.Key, www);
                }
                else
                {
                    // timed out: the item gets no answer
                    DoAfterLoadingItem(item.Key, null);
                }
                www.Dispose();
            }
            while (_isRetryLoad && tries < _tryCount);

            if (_isRetryLoad)
            {
                // the item could not be loaded: the rest of the package is useless
                _isBreakPackRequest = true;
            }

            if (_isBreakPackRequest)
            {
                break;
            }
        }

        // Called both when every item was handled and when the package was broken off.
        DoAfterLoadingPackage();
        Destroy(gameObject);
    }

    protected abstract void DoAfterLoadingItem(string key, WWW www);

    protected abstract void DoAfterLoadingPackage();
}
