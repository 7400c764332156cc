/*
 * Keeps the screen awake, then after a delay hands sleep control back to the system setting.
 * EnableDimmingAfter forces NeverSleep and records a deadline in static fields; Update on the
 * persistent instance switches to SystemSetting once that deadline passes, and DisableDimming
 * cancels it. The switch only happens while an instance exists to run Update.
 */
using UnityEngine;

public class ScreenDimmer : MonoSingleton<ScreenDimmer>
{
    public bool autoStart;
    public float startDelay = 180f;
    
    private static bool _waitForSwitching;
    private static float _switchingTime;

    /// <summary>
    /// A later call replaces the earlier deadline instead of adding to it.
    /// </summary>
    public static void EnableDimmingAfter(float delay = 180f)
    {
        if (Screen.sleepTimeout != SleepTimeout.NeverSleep)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        _switchingTime = Time.time + delay;
        _waitForSwitching = true;
    }

    public static void DisableDimming()
    {
        if (Screen.sleepTimeout != SleepTimeout.NeverSleep)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        _waitForSwitching = false;
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);

        if (autoStart)
        {
            EnableDimmingAfter(startDelay);
        }
    }

    private void Update()
    {
        if (_waitForSwitching && Time.time > _switchingTime)
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            _waitForSwitching = false;
        }
    }
}
