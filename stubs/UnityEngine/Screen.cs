// Stand-in for UnityEngine (Unity engine): Screen and QualitySettings (stored values).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // fullscreen is ignored here, while Unity also sets full-screen mode.
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            SetResolution(1280, 720, true);
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }

        internal static void Reset()
        {
            antiAliasing = 0;
        }
    }
}
