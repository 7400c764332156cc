// Stand-in for Unity's plain enums and constant classes (engine stand-in): KeyCode, TextureFormat, FilterMode, TextureWrapMode, WrapMode, HideFlags, NetworkReachability, TouchPhase, SleepTimeout, SendMessageOptions; Unity's numeric values.
using System;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public enum TextureFormat
    {
        RGBA4444 = 13,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum WrapMode
    {
        Default = 0
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontUnloadUnusedAsset = 32
    }

    /// <summary>
    /// Unity also has ReachableViaCarrierDataNetwork (1). This stub lacks it, so it can only report
    /// no network or a local one.
    /// </summary>
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
