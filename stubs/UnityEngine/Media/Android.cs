// Stand-ins for Unity's Android bridge: there is no Java side; a call returns the answer the host set for its method name
// (AndroidJavaObject.Answers, e.g. what the device's plug-in reports), else the default.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
    }

    public class AndroidJavaObject
    {
        // Not Unity's: the Java side's answers by method name, set by the host (the player, a test).
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args) { }

        public T Call<T>(string methodName, params object[] args)
        {
            object answer;
            return Answers.TryGetValue(methodName, out answer) && answer is T ? (T)answer : default(T);
        }
    }
}
