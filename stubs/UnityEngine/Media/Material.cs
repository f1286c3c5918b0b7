// Stand-ins for Unity's Material, Shader, Texture, Texture2D and Font: they keep the values they are given; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> sFound = new Dictionary<string, Shader>();

        /// <summary>
        /// Every shader reports 2000 here, while in Unity this depends on the shader's Queue tag.
        /// </summary>
        public int renderQueue { get { return 2000; } }

        // There are no shader files; each name asked for gets one placeholder shader.
        public static Shader Find(string name)
        {
            Shader s;
            if (!sFound.TryGetValue(name, out s))
            {
                s = new Shader();
                s.name = name;
                sFound[name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> mValues;
        int mRenderQueue = -1;

        public Shader shader;

        public Material(Shader shader) { this.shader = shader; mValues = new Dictionary<string, object>(); }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            mRenderQueue = source.mRenderQueue;
            mValues = new Dictionary<string, object>(source.mValues);
        }

        public int renderQueue
        {
            get { return mRenderQueue >= 0 || shader == null ? mRenderQueue : shader.renderQueue; }
            set { mRenderQueue = value; }
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>
        /// True only for names set on this material, unlike Unity, which asks whether the shader
        /// declares the property.
        /// </summary>
        public bool HasProperty(string name) { return mValues.ContainsKey(name); }

        T Get<T>(string name, T fallback)
        {
            object v;
            return mValues.TryGetValue(name, out v) && v is T ? (T)v : fallback;
        }

        public void SetFloat(string name, float value) { mValues[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetColor(string name, Color value) { mValues[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetVector(string name, Vector4 value) { mValues[name] = value; }
        public void SetTexture(string name, Texture value) { mValues[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { mValues[name + "_Offset"] = value; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        Color[] mPixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            mPixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors) { mPixels = (Color[])colors.Clone(); }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates clamp to the edge here, where Unity follows the texture's
            // wrap mode.
            return mPixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        // Uploads the pixels to the GPU in Unity; here they are already kept.
        public void Apply() { }
    }

    public class Font : Object { }
}
