// Stand-in for Unity's Screen (engine stand-in): the screen size, dpi and sleep timeout, settable by the host.
namespace UnityEngine
{
    public static class Screen
    {
        // Host side: the screen's size in pixels and its dpi.
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static float dpi { get; set; } = 160f;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void Reset()
        {
            width = 1024;
            height = 768;
            dpi = 160f;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
