// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaProxy). No
// Java runs here: each call is recorded in AndroidJavaObject.Calls; a call that returns an object
// gives a new stand-in object of the same Java class, a java.io.File's exists() looks at the file,
// other results are empty. A Java library that the game drives through the bridge answers through
// its own stand-in (Goopay.cs).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>Every call made through the bridge: "class.method" and its arguments.</summary>
        public static readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();

        static readonly Dictionary<string, Func<string, object[], object>> s_Libraries = new Dictionary<string, Func<string, object[], object>>
        {
            { com.ronhan.goopay.Goopay.ClassName, com.ronhan.goopay.Goopay.Call },
        };

        readonly string m_ClassName;
        readonly object[] m_Args;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            m_Args = args;
            Invoke("<init>", args);
        }
        AndroidJavaObject(string className, bool record) { m_ClassName = className; }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Result<T>(Invoke(methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Invoke(methodName, args)); }
        public T GetStatic<T>(string fieldName) { return Result<T>(Invoke(fieldName, new object[0])); }

        object Invoke(string methodName, object[] args)
        {
            Calls.Add(new KeyValuePair<string, object[]>(m_ClassName + "." + methodName, args));
            if (m_ClassName == "java.io.File" && methodName == "exists") return System.IO.File.Exists((string)m_Args[0]);
            return s_Libraries.TryGetValue(m_ClassName, out Func<string, object[], object> library) ? library(methodName, args) : null;
        }

        T Result<T>(object value)
        {
            if (value is T t) return t;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(m_ClassName, false);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // Java calls an interface's method on the proxy; Unity runs the C# method of the same name.
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        public virtual object Invoke(string methodName, object[] args)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m == null ? null : m.Invoke(this, args);
        }
    }
}
