// Stand-in for Unity's GameObject: holds components and a Transform, active state, tag/layer, Find and SendMessage by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mTemplate;   // a prefab asset or a copy under construction: never active in the hierarchy
        internal SceneManagement.SceneData mScene;
        readonly Transform mTransform;

        /// <summary>
        /// Any string can be stored as the tag here; Unity throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// A layer outside 0 to 31 is stored as given; Unity rejects it with an error.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            mName = name;
            mScene = SceneManagement.SceneManager.sActive;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            FrameLoop.sObjects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActiveSelf; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = mTransform; t != null; t = t.mParent)
                    if (!t.mGameObject.mActiveSelf || t.mGameObject.mTemplate) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            bool was = activeInHierarchy;
            mActiveSelf = value;
            HierarchyChanged(was);
        }

        internal void HierarchyChanged(bool wasActive)
        {
            bool now = activeInHierarchy;
            if (now && !wasActive) ActivateTree();
            else if (!now && wasActive) DeactivateTree();
        }

        // Awake/OnEnable for every script below an object that has just become active.
        internal void ActivateTree()
        {
            if (mDestroyed || !activeInHierarchy) return;
            foreach (Component c in mComponents.ToArray())
                if (c is MonoBehaviour) ((MonoBehaviour)c).Activate();
            foreach (Transform child in mTransform.mChildren.ToArray())
                if (child.mGameObject.mActiveSelf) child.mGameObject.ActivateTree();
        }

        internal void DeactivateTree()
        {
            foreach (Component c in mComponents.ToArray())
                if (c is MonoBehaviour) ((MonoBehaviour)c).Deactivate();
            foreach (Transform child in mTransform.mChildren.ToArray())
                if (child.mGameObject.mActiveSelf) child.mGameObject.DeactivateTree();
        }

        internal void DestroyTree(bool detach)
        {
            if (mDestroyed) return;
            if (activeInHierarchy) DeactivateTree();
            foreach (Component c in mComponents.ToArray())
                if (!(c is Transform)) c.DestroyComponent();
            foreach (Transform child in mTransform.mChildren.ToArray()) child.mGameObject.DestroyTree(false);
            mTransform.mDestroyed = true;
            mDestroyed = true;
            if (detach && mTransform.mParent != null) mTransform.mParent.mChildren.Remove(mTransform);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
            {
                Debug.LogError("AddComponent failed: " + type + " is not a component that can be added.");
                return null;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                FrameLoop.sBehaviours.Add(mb);
                if (activeInHierarchy) mb.Activate();
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
                if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in mComponents)
                if (!c.mDestroyed && c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(list, false, true);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, true, includeInactive);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, true, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.mParent)
            {
                if (!t.mGameObject.activeInHierarchy) continue;
                object c = t.mGameObject.GetComponent(typeof(T));
                if (c != null) return (T)c;
            }
            return default(T);
        }

        void Collect<T>(List<T> list, bool children, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in mComponents)
                if (!c.mDestroyed && c is T) list.Add((T)(object)c);
            if (!children) return;
            foreach (Transform child in mTransform.mChildren)
                if (!child.mGameObject.mDestroyed) child.mGameObject.Collect(list, true, includeInactive);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in mComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.mDestroyed) continue;
                MethodInfo one = FrameLoop.FindMethod(mb.GetType(), methodName, 1);
                bool oneFits = one != null && (value == null ? !one.GetParameters()[0].ParameterType.IsValueType : one.GetParameters()[0].ParameterType.IsInstanceOfType(value));
                MethodInfo none = FrameLoop.FindMethod(mb.GetType(), methodName, 0);
                if (oneFits && (value != null || none == null)) FrameLoop.Call(mb, one, new object[] { value });
                else if (none != null) FrameLoop.Call(mb, none, null);
                else continue;
                received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// As in Component.CompareTag, an undefined tag just compares false here, while Unity logs
        /// an error for it.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in FrameLoop.sObjects.ToArray())
            {
                if (go.mDestroyed || go.mName != parts[0] || !go.activeInHierarchy) continue;
                if (rooted && go.mTransform.mParent != null) continue;
                if (parts.Length == 1) return go;
                Transform t = go.mTransform.Find(parts[1]);
                if (t != null && t.mGameObject.activeInHierarchy) return t.mGameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        /// <summary>
        /// A tag that is not defined just finds no objects here, unlike Unity, which throws for a
        /// tag missing from the tag list.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in FrameLoop.sObjects)
                if (!go.mDestroyed && go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
