// Stand-in for Unity's scene manager: no scene files; a scene (or prefab path) is a row of SceneTable, built as a root object
// carrying the row's components, with null serialized object fields filled by blank placeholders as a scene file would wire them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal class SceneData
    {
        public string name;
        public int buildIndex;
        public bool loaded;
    }

    public struct Scene
    {
        internal SceneData mData;
        public string name { get { return mData == null ? null : mData.name; } }
        public int buildIndex { get { return mData == null ? -1 : mData.buildIndex; } }
        public bool isLoaded { get { return mData != null && mData.loaded; } }
    }

    public static class SceneTable
    {
        static readonly List<string> sOrder = new List<string>();
        static readonly Dictionary<string, Type[]> sRows = new Dictionary<string, Type[]>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Action<GameObject>> sBuilders = new Dictionary<string, Action<GameObject>>(StringComparer.OrdinalIgnoreCase);

        // Registers a scene name (or a Resources prefab path) with the components of its root object; the first one added is build index 0.
        public static void Add(string sceneName, params Type[] components) { Add(sceneName, null, components); }

        // The same, with a callback that wires what the scene file would (e.g. a list's row template) before the object wakes.
        public static void Add(string sceneName, Action<GameObject> build, params Type[] components)
        {
            if (!sRows.ContainsKey(sceneName)) sOrder.Add(sceneName);
            sRows[sceneName] = components;
            sBuilders[sceneName] = build;
        }

        internal static bool TryGet(string name, out Type[] components) { return sRows.TryGetValue(name, out components); }
        internal static int IndexOf(string name) { return sOrder.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)); }

        // Builds an object carrying the components, fills its placeholders, then (unless it stays a prefab) wakes it up.
        internal static GameObject Build(string name, Type[] components, bool asPrefab, string key = null)
        {
            GameObject go = new GameObject(name);
            go.mTemplate = true;
            foreach (Type t in components) go.AddComponent(t);
            foreach (Component c in go.mComponents.ToArray())
                if (c is MonoBehaviour) FillPlaceholders(c);
            Action<GameObject> build;
            if (sBuilders.TryGetValue(key ?? name, out build) && build != null) build(go);
            if (!asPrefab)
            {
                go.mTemplate = false;
                go.ActivateTree();
            }
            return go;
        }

        // Gives each null serialized GameObject/Component field of the script the component of that type on its own object or
        // above it, else a blank placeholder child (arrays, lists: empty ones; the null slots of an array the script sizes
        // itself: a placeholder each; a [Serializable] class or struct, alone or in an array: an instance, wired the same way,
        // as Unity never leaves one null); a builder calls it on placeholders' own scripts where a prefab is wired deeper.
        public static void FillPlaceholders(Component owner) { Fill(owner, owner.GetType(), owner, 0); }

        static void Fill(object target, Type type, Component owner, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!Object.IsSerialized(f)) continue;
                    Type ft = f.FieldType;
                    object value = f.GetValue(target);
                    Array sized = value as Array;
                    if (sized != null)
                    {
                        Type et = sized.GetType().GetElementType();
                        for (int i = 0; i < sized.Length; i++)
                            if (IsPlaceable(et) && sized.GetValue(i) == null) sized.SetValue(Placeholder(owner, f.Name + i, et), i);
                            else if (IsInline(et) && depth < 3) sized.SetValue(Inline(sized.GetValue(i), et, owner, depth), i);
                        continue;
                    }
                    if (IsInline(ft) && depth < 3)
                    {
                        f.SetValue(target, Inline(value, ft, owner, depth));
                        continue;
                    }
                    if (value != null) continue;
                    Component above = typeof(Component).IsAssignableFrom(ft) ? FindAbove(owner, ft) : null;
                    if (above != null)
                        f.SetValue(target, above);
                    else if (IsPlaceable(ft))
                        f.SetValue(target, Placeholder(owner, f.Name, ft));
                    else if (ft.IsArray && (IsObjectType(ft.GetElementType()) || IsInline(ft.GetElementType())))
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsObjectType(ft.GetGenericArguments()[0]))
                        f.SetValue(target, Activator.CreateInstance(ft));
                }
        }

        // A [Serializable] class or struct (null: a new one) with its own fields wired.
        static object Inline(object value, Type t, Component owner, int depth)
        {
            if (value == null)
                value = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            Fill(value, t, owner, depth + 1);
            return value;
        }

        // A class or struct of the scripts that Unity serializes inline (not an engine object, a delegate, a system type or an engine struct).
        static bool IsInline(Type t)
        {
            return (t.IsClass ? !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                : t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Assembly != typeof(Object).Assembly)
                && !t.IsGenericType && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsPlaceable(Type t) { return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract); }

        // What the player knows of a script's placeholder that the engine does not (a popup's starts inactive, with its panel).
        public static Action<GameObject, Type> Placed;

        // A blank child of the owner carrying the type (or the child itself for GameObject/Transform).
        static object Placeholder(Component owner, string name, Type type)
        {
            GameObject child = new GameObject(name);
            child.transform.AttachTo(owner.transform);
            if (type == typeof(GameObject)) return child;
            if (type == typeof(Transform)) return child.transform;
            Component c = child.AddComponent(type);
            if (Placed != null) Placed(child, type);
            return c;
        }

        static Component FindAbove(Component owner, Type type)
        {
            for (Transform t = owner.transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.mComponents)
                    if (type.IsInstanceOfType(c) && !(c is Transform) && c != owner) return c;
            return null;
        }

        static bool IsObjectType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }
    }

    public static class SceneManager
    {
        class Request
        {
            public SceneData scene;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        internal static readonly SceneData sDontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
        internal static SceneData sActive = NewStartScene();
        static readonly List<SceneData> sScenes = new List<SceneData> { sActive };
        static readonly List<Request> sPending = new List<Request>();

        static SceneData NewStartScene() { return new SceneData { name = "", buildIndex = -1, loaded = true }; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode, null); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation(false);
            return Queue(sceneName, mode, op) ? op : null;
        }

        public static Scene GetActiveScene() { return new Scene { mData = sActive }; }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in sScenes)
                if (string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase)) return new Scene { mData = s };
            return new Scene();
        }

        // The load itself happens at the start of the next frame, as in Unity.
        static bool Queue(string sceneName, LoadSceneMode mode, AsyncOperation op)
        {
            Type[] components;
            if (!SceneTable.TryGet(sceneName, out components))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings (SceneTable).");
                return false;
            }
            SceneData scene = new SceneData { name = sceneName, buildIndex = SceneTable.IndexOf(sceneName) };
            sScenes.Add(scene);
            sPending.Add(new Request { scene = scene, mode = mode, op = op });
            return true;
        }

        internal static void LoadPending()
        {
            while (sPending.Count > 0)
            {
                Request r = sPending[0];
                if (r.op != null && !r.op.allowSceneActivation) { r.op.mProgress = 0.9f; return; }
                sPending.RemoveAt(0);
                Load(r);
                if (r.op != null) { r.op.mProgress = 1f; r.op.mDone = true; }
            }
        }

        static void Load(Request r)
        {
            if (r.mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in FrameLoop.sObjects.ToArray())
                    if (!go.mDestroyed && !go.mTemplate && go.transform.parent == null && go.mScene != sDontDestroy) go.DestroyTree(true);
                sScenes.RemoveAll(s => s != r.scene && !IsPending(s));
                sActive = r.scene;
            }
            SceneData previous = sActive;
            sActive = r.scene;
            Type[] components;
            SceneTable.TryGet(r.scene.name, out components);
            SceneTable.Build(r.scene.name, components, false);
            if (r.mode == LoadSceneMode.Additive) sActive = previous;
            r.scene.loaded = true;
            if (r.mode == LoadSceneMode.Single)
                foreach (MonoBehaviour mb in FrameLoop.sBehaviours.ToArray())
                    if (!mb.mDestroyed && mb.gameObject.activeInHierarchy)
                    {
                        MethodInfo m = FrameLoop.FindMethod(mb.GetType(), "OnLevelWasLoaded", 1);
                        if (m != null) FrameLoop.Call(mb, m, new object[] { r.scene.buildIndex });
                    }
        }

        static bool IsPending(SceneData s) { return sPending.Exists(p => p.scene == s); }

        internal static void Reset()
        {
            sPending.Clear();
            sScenes.Clear();
            sActive = NewStartScene();
            sScenes.Add(sActive);
        }
    }
}
