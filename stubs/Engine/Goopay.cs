// Stand-in for the Goopay payment library (the Java class com.ronhan.goopay.Goopay), reached
// through the Android bridge. Every payment answers unpaid (state 0) to the listener; only a
// test's own call to PayNext makes the next one paid (state 1).
namespace com.ronhan.goopay
{
    public static class Goopay
    {
        internal const string ClassName = "com.ronhan.goopay.Goopay";
        static UnityEngine.AndroidJavaProxy s_Listener;
        static bool s_PayNext;

        public static void PayNext() { s_PayNext = true; }

        internal static object Call(string method, object[] args)
        {
            if (method == "setOnGoopayListener") s_Listener = (UnityEngine.AndroidJavaProxy)args[0];
            if (method == "toGoopay" && s_Listener != null)
            {
                int state = s_PayNext ? 1 : 0;
                s_PayNext = false;
                s_Listener.Invoke("onResult", new object[] { state, "0" });
            }
            return null;
        }
    }
}
