using UnityEngine;

//客戶端建議使用的Debug模式, 很貼合Unity的Debug.Log();

namespace System
{
    /// <summary>
    /// Lives in namespace System so plain Console calls go to Unity's log. Write prints nothing; the
    /// others print only in debug builds.
    /// </summary>
    public static class Console
    {
        public static string Test;
        public static void WriteLine(object obj)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log(obj);
            }
        }

        /// <summary>
        /// 不輸出的 Console
        /// </summary>
        /// <param name="obj"></param>
        public static void Write(object obj)
        {
        }

        /// <summary>
        /// WriteA, WriteNew and WriteError all log at error level.
        /// </summary>
        public static void WriteA(object obj)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError(obj);
            }
        }
        public static void WriteNew(object obj)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError(obj);
            }
        }
        public static void WriteWarning(object obj)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning(obj);
            }
        }
        public static void WriteError(object obj)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError(obj);
            }
        }
    }
}
