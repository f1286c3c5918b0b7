// Stand-ins for Unity's Screen, QualitySettings, RenderSettings, Handheld, GL, Graphics and GUI: they keep their values; nothing is shown.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1280, height = 720, sleepTimeout = -2;
        public static bool fullScreen = true;

        /// <summary>
        /// Unlike Unity, which switches resolution only when the current frame ends, this stub sets
        /// width, height and fullScreen at once.
        /// </summary>
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class QualitySettings
    {
        static int sLevel = 5;

        public static int vSyncCount = 1;
        public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

        public static int GetQualityLevel() { return sLevel; }
        public static void SetQualityLevel(int index) { sLevel = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray, ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static float fogDensity = 0.01f, fogStartDistance = 0f, fogEndDistance = 300f;
        public static float haloStrength = 0.5f, flareStrength = 1f, flareFadeSpeed = 3f;
        public static Material skybox;
    }

    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    public static class Handheld
    {
        // No movie is shown and the device does not vibrate.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            return true;
        }

        public static void Vibrate() { }
    }

    public static class GL
    {
        static bool sRevertBackfacing;

        public static void SetRevertBackfacing(bool revertBackFaces) { sRevertBackfacing = revertBackFaces; }
    }

    public static class Graphics
    {
        // Nothing is drawn.
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex,
            MaterialPropertyBlock properties, bool castShadows, bool receiveShadows) { }
    }

    public class GUIStyle { }

    public class GUIContent
    {
        public string text, tooltip;

        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
    }

    public static class GUI
    {
        // Nothing is drawn, so no button is ever clicked and text areas keep the text they are given.
        public static bool Button(Rect position, string text) { return false; }
        public static string TextArea(Rect position, string text) { return text; }
    }
}
