// Stand-in for Unity's Component and Behaviour: a part of a GameObject; forwards lookups and messages to its object.
using System;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

        internal override string GetName() { return mGameObject != null ? mGameObject.mName : mName; }
        internal override void SetName(string value) { if (mGameObject != null) mGameObject.mName = value; else mName = value; }

        /// <summary>
        /// This is a plain string comparison, so an undefined tag just gives false; Unity logs an
        /// error for a tag missing from the tag list.
        /// </summary>
        public bool CompareTag(string tag) { return mGameObject.tag == tag; }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
        public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }

        // Removes this component from its object now: OnDisable/OnDestroy for scripts.
        internal void DestroyComponent()
        {
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null) mb.Deactivate();
            if (mb != null && mb.mAwoken) FrameLoop.Send(mb, "OnDestroy");
            mDestroyed = true;
            FrameLoop.CancelInvokes(this, null);
            if (mGameObject != null) mGameObject.mComponents.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set { if (mEnabled == value) return; mEnabled = value; EnabledChanged(); }
        }

        internal virtual void EnabledChanged() { }
    }
}
