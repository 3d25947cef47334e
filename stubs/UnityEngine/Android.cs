// Stand-in for Unity's Android Java bridge: there is no Java here. Calls are recorded for the
// host to read and answer with the type's default (a new bridge object where one is asked for);
// getPackageInfo throws, as Android does, for a package the host has not listed as installed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal static readonly List<string> calls = new List<string>();
        internal static readonly HashSet<string> installed = new HashSet<string>();
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        T Answer<T>(string methodName, object[] args)
        {
            calls.Add(className + "." + methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "getPackageInfo" && !installed.Contains(args[0] as string)) throw new System.Exception("NameNotFoundException: " + args[0]);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(methodName) : default;
        }

        public void Call(string methodName, params object[] args) => Answer<object>(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public void CallStatic(string methodName, params object[] args) => Answer<object>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, new object[0]);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
