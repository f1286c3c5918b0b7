/*
 * Gives a MonoBehaviour type T one lazily found or created instance. Reading Instance calls
 * InitInstance, which caches the first T found in the scene. If there is none, it creates a
 * GameObject named "_" plus the type name and adds T to it.
 */
using UnityEngine;

namespace PP
{
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance;
        public static T Instance
        {
            get
            {
                SingletonMonoBehaviour<T>.InitInstance();
                return _instance;
            }
        }

        public static void InitInstance()
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
                if (_instance == null)
                {
                    SingletonMonoBehaviour<T>.Spawn();
                }
            }
        }

        protected static void Spawn()
        {
            GameObject obj = new GameObject("_" + typeof(T).Name);
            _instance = obj.AddComponent<T>();
        }
    }   
}
