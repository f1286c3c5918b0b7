// Stand-in for Unity's Object: name, Instantiate (copies serialized fields, remapping references inside the copy), Destroy, Find; == null once destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string mName;
        internal bool mDestroyed;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return mName; }
        internal virtual void SetName(string value) { mName = value; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null, bn = (object)b == null;
            if (an && bn) return true;
            if (an) return b.mDestroyed;
            if (bn) return a.mDestroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                // Every field, serialized or not, is copied by reference here, so lists, arrays
                // and class instances stay shared with the original. Unity instead builds a new
                // object and copies its serialized fields by value.
                Object copy = (Object)original.MemberwiseClone();
                copy.mName = original.mName + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(comp != null ? comp.gameObject : go, null, map);
            root.mName += "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
            if (placed) { root.transform.mLocalPosition = position; root.transform.mLocalRotation = rotation; }
            root.mTemplate = false;
            root.ActivateTree();
            return comp != null ? map[comp] : root;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        // Builds the copy under a root that counts as inactive until every field is in place.
        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.mName);
            if (parent == null) dst.mTemplate = true;
            else dst.transform.AttachTo(parent);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.mActiveSelf = src.mActiveSelf;
            Transform st = src.transform, dt = dst.transform;
            dt.mLocalPosition = st.mLocalPosition; dt.mLocalRotation = st.mLocalRotation; dt.mLocalScale = st.mLocalScale;
            map[src] = dst;
            map[st] = dt;
            foreach (Component c in src.mComponents.ToArray())
            {
                if (c is Transform || c.mDestroyed) continue;
                Component n = dst.AddComponent(c.GetType());
                if (n is Behaviour) ((Behaviour)n).mEnabled = ((Behaviour)c).mEnabled;
                map[c] = n;
            }
            foreach (Transform child in st.mChildren.ToArray())
                if (!child.gameObject.mDestroyed) CloneTree(child.gameObject, dt, map);
            return dst;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object v;
                    if (IsSerialized(f) && CopyValue(f.GetValue(src), f.FieldType, map, depth, out v)) f.SetValue(dst, v);
                }
        }

        // Copies a value the way Unity's serializer would; false for types it does not serialize.
        static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = v as Object, mapped;
                if (o != null && map.TryGetValue(o, out mapped)) result = mapped;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (type.IsValueType)
            {
                // A [Serializable] struct of the scripts (v is a fresh box): its references remapped as a class's are.
                if (v != null && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(Object).Assembly && depth <= 7)
                    CopyFields(v, v, type, map, depth + 1);
                return true;
            }
            if (depth > 7) return false;
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                object probe;
                if (!CopyValue(null, et, map, depth + 1, out probe)) return false;
                if (v == null) return true;
                IList src = (IList)v;
                IList dst = type.IsArray ? Array.CreateInstance(et, src.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < src.Count; i++)
                {
                    object e;
                    CopyValue(src[i], et, map, depth + 1, out e);
                    if (type.IsArray) dst[i] = e; else dst.Add(e);
                }
                result = dst;
                return true;
            }
            if (!type.IsClass || type.IsAbstract || type.IsGenericType || typeof(Delegate).IsAssignableFrom(type)
                || type.Assembly == typeof(object).Assembly || !type.IsDefined(typeof(SerializableAttribute), false)) return false;
            if (v == null) return true;
            object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, copy, type, map, depth + 1);
            result = copy;
            return true;
        }

        public static void Destroy(Object obj)
        {
            if ((object)obj != null && !obj.mDestroyed) FrameLoop.sPendingDestroy.Add(obj);
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DestroyImmediate(Object obj) { DestroyNow(obj); }
        /// <summary>
        /// This stub ignores allowDestroyingAssets. Unity refuses to destroy an asset unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyNow(obj); }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.mDestroyed) return;
            if (obj is GameObject) ((GameObject)obj).DestroyTree(true);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component) ((Component)obj).DestroyComponent();
            else obj.mDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.mScene = SceneManagement.SceneManager.sDontDestroy;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in FrameLoop.sObjects)
            {
                if (go.mDestroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.mComponents)
                    if (!c.mDestroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
            found.CopyTo(result);
            return result;
        }
    }
}
