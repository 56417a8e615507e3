// Stand-in for the Unity player loop, which the engine runs and this machine lacks: the example and
// the tests call EngineLoop.Frame or EngineLoop.Run to play frames. Each frame: game time moves on,
// Start (before the first Update) and Update run on active components, coroutines resume, then
// WaitForEndOfFrame and the objects destroyed in the frame. An exception is logged and the loop
// goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float DefaultDeltaTime = 1f / 60f;

        internal static List<GameObject> s_Objects = new List<GameObject>();
        internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, float>> s_Pending = new List<KeyValuePair<Object, float>>();
        internal static long s_Phase;
        static Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Frame(float deltaTime = DefaultDeltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // realtimeSinceStartup moves by the same step as game time, so WaitForSecondsRealtime
            // ends on game frames here; in Unity it follows the wall clock and keeps running while
            // the game is paused or slowed.
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;

            // As in Unity, every pending Start runs before the frame's first Update.
            GameObject[] objects = s_Objects.ToArray();
            for (int pass = 0; pass < 2; pass++)
            foreach (GameObject go in objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy || go.IsAsset) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed || !mb.enabled || !go.activeInHierarchy) continue;
                    if (!mb.m_Started)
                    {
                        mb.m_Started = true;
                        if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
                    }
                    // Only Start and Update are called in this loop; Unity's player loop also runs
                    // FixedUpdate and LateUpdate every frame.
                    if (pass == 1) Call(mb, "Update");
                }
            }

            Resume(false);
            Resume(true);

            foreach (KeyValuePair<Object, float> pending in s_Pending.ToArray())
            {
                if (pending.Value > Time.time) continue;
                s_Pending.Remove(pending);
                DestroyNow(pending.Key);
            }
        }

        /// <summary>Runs frames until the given seconds of game time have passed.</summary>
        public static void Run(float seconds, float deltaTime = DefaultDeltaTime)
        {
            float end = Time.time + seconds - deltaTime * 0.5f;
            while (Time.time < end) Frame(deltaTime);
        }

        /// <summary>A fresh world: no objects, coroutines or saved prefs, time at zero.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Coroutines.Clear();
            s_Pending.Clear();
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
            Time.frameCount = 0;
            PlayerPrefs.DeleteAll();
            Resources.Clear();
            Social.Active = new SocialPlatforms.Local();
            Application.systemLanguage = SystemLanguage.English;
            AudioListener.volume = 1f;
        }

        static void Resume(bool endOfFrame)
        {
            long phase = ++s_Phase;
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || (c.m_Current is WaitForEndOfFrame) != endOfFrame) continue;
                if (endOfFrame ? c.m_Phase >= phase : c.m_Frame >= Time.frameCount) continue;
                if (c.Waiting()) continue;
                c.Step();
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // Unity stops the coroutines of an object that is deactivated.
        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == null || !c.m_Owner.gameObject.activeInHierarchy) c.m_Done = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray()) c.m_Destroyed = true;
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                s_Objects.Remove(go);
            }
            else if (obj is Component comp && !(obj is Transform))
            {
                comp.gameObject.m_Components.Remove(comp);
            }
            // No OnDisable or OnDestroy message reaches the destroyed scripts here, while Unity
            // sends both to a MonoBehaviour as it is destroyed.
            obj.m_Destroyed = true;
            StopInactiveCoroutines();
        }

        // Calls a message method (Awake, Start, Update, ...) declared on the script or a base class.
        internal static object Call(MonoBehaviour mb, string method)
        {
            (Type, string) key = (mb.GetType(), method);
            if (!s_Methods.TryGetValue(key, out MethodInfo info))
            {
                for (Type t = mb.GetType(); t != typeof(MonoBehaviour) && info == null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_Methods[key] = info;
            }
            if (info == null) return null;
            try
            {
                return info.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_End;
        public WaitForSecondsRealtime(float time) { m_End = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_End; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        // Done from this frame on; 0 is done at once.
        internal int m_DoneFrame;
        public bool isDone { get { return Time.frameCount >= m_DoneFrame; } internal set { m_DoneFrame = value ? 0 : int.MaxValue; } }
        /// <summary>
        /// Progress jumps straight from 0 to 1 here; Unity reports values in between while the
        /// operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal object m_Current;
        internal float m_WaitUntil;
        internal long m_Phase;
        internal int m_Frame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal bool Waiting()
        {
            if (m_Current is WaitForSeconds) return Time.time < m_WaitUntil;
            if (m_Current is Coroutine c) return !c.m_Done;
            if (m_Current is AsyncOperation op) return !op.isDone;
            if (m_Current is CustomYieldInstruction custom) return custom.keepWaiting;
            return false;
        }

        internal void Step()
        {
            if (m_Owner == null || !m_Owner.gameObject.activeInHierarchy) { m_Done = true; return; }
            try
            {
                if (!m_Routine.MoveNext()) { m_Done = true; return; }
            }
            catch (Exception e)
            {
                m_Done = true;
                Debug.LogException(e);
                return;
            }
            m_Current = m_Routine.Current;
            m_Phase = EngineLoop.s_Phase;
            m_Frame = Time.frameCount;
            if (m_Current is WaitForSeconds w) m_WaitUntil = Time.time + w.m_Seconds;
            if (m_Current is IEnumerator nested && !(m_Current is CustomYieldInstruction)) m_Current = m_Owner.StartCoroutine(nested);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        /// <summary>
        /// Equals time here; in Unity fixedTime is the time of the latest FixedUpdate step, which
        /// can lag behind time within a frame.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static int frameCount { get; internal set; }
    }
}
