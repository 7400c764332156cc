/*
 * Coroutines that wait, then invoke the given callback once: after a number of scaled-time
 * seconds, or at the end of the current frame.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Корутины отложенного вызова (запускаются через StartCoroutine).
/// </summary>
public static class MgCoroutineHelper
{
    public static IEnumerator WaitThenCallback(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    public static IEnumerator WaitEndOfFrameThenCallback(Action callback)
    {
        yield return new WaitForEndOfFrame();
        callback();
    }
}
