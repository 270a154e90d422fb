// Stand-in for the Unity engine: Screen, QualitySettings and RenderSettings (a portrait phone screen; settings only kept).
namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, Landscape = 3 }
    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes of a portrait phone screen, whereas Unity reports the real window size.
        /// </summary>
        public static int width => orientation == ScreenOrientation.Portrait ? 1080 : 1920;
        public static int height => width == 1080 ? 1920 : 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }
}
