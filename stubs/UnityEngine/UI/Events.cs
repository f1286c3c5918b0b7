// Stand-in for Unity's UnityEngine.Events: UnityEvent.Invoke calls its listeners in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Calls listeners added in code, in order; unlike Unity, it has no listeners set in the
    /// inspector.
    /// </summary>
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEvent<T0, T1>
    {
        readonly List<UnityAction<T0, T1>> mListeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) { mListeners.Add(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in mListeners.ToArray()) call(arg0, arg1);
        }
    }
}
