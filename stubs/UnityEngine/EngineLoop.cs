// The engine stand-in's own frame loop (Unity has no such class): EngineLoop.Step(n) runs n
// frames as Unity's player loop would, so the host and the tests can drive the game. Each frame:
// Time advances by Time.frameStep; timers and Invoke fire; Start runs before a behaviour's first
// Update; Update; coroutines resume; Start for the behaviours enabled since, then LateUpdate;
// OnGUI (a Layout and a Repaint event); then coroutines waiting for the end of the frame, and the
// Destroy calls of the frame take effect.
// Exceptions thrown by a message are logged, as Unity does, and the frame goes on.
// EngineLoop.Reset() ends the running game as quitting the player would, so that one process can
// start it again: every scene object is destroyed (OnDisable, OnDestroy), the loaded scenes'
// first and the DontDestroyOnLoad ones last, as the scenes unload before the game's lasting
// objects; the loop's timers, coroutines and end-of-frame work are dropped, no scene is loaded
// and time starts again at 0.
// Assets (prefabs, Resources) stay, as the files of a player do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Timer> s_timers = new List<Timer>();
        static readonly List<Action> s_frameEnd = new List<Action>();

        class Timer { public MonoBehaviour owner; public string method; public float due, repeat; public Action action; }

        // A GameObject that is an asset (a prefab), not part of the scene: it gets no messages,
        // and Instantiate puts its clones into the scene.
        public static GameObject NewAsset(string name) { return new GameObject(name, true); }

        // Puts the mouse at a point in GUI coordinates (origin top left); with click, the current
        // GUI event is a mouse-down there, which the next GUI.Button under it answers.
        public static void Mouse(Vector2 guiPosition, bool click)
        {
            Event.current = new Event { type = click ? EventType.MouseDown : EventType.Repaint, mousePosition = guiPosition };
            Input.mousePosition = new Vector3(guiPosition.x, Screen.height - guiPosition.y, 0f);
            GUI.BeginPass();
        }

        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_scene.Where(g => g.transform.parent == null).OrderBy(g => g.m_keepOnLoad).ToArray()) Object.DestroyImmediate(go);
            s_coroutines.Clear();
            s_timers.Clear();
            s_frameEnd.Clear();
            SceneManagement.SceneManager.Unload();
            Time.frameCount = 0;
            Time.time = Time.unscaledTime = Time.levelLoadTime = 0f;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        // True while a frame runs (the stand-in's own; Input uses it).
        internal static bool InFrame { get; private set; }

        static void Frame()
        {
            InFrame = true;
            try { FrameWork(); } finally { InFrame = false; }
        }

        static void FrameWork()
        {
            Time.frameCount++;
            Time.unscaledTime += Time.frameStep;
            Time.time += Time.deltaTime;

            foreach (Timer timer in s_timers.ToArray())
            {
                if (timer.due > (timer.owner == null && timer.action != null ? Time.unscaledTime : Time.time)) continue;
                if (timer.action != null) { s_timers.Remove(timer); Guard(timer.action); continue; }
                if (!timer.owner) { s_timers.Remove(timer); continue; }
                if (timer.repeat < 0f) s_timers.Remove(timer); else timer.due += Math.Max(timer.repeat, Time.frameStep);
                if (timer.owner.isActiveAndEnabled || timer.repeat < 0f) Send(timer.owner, timer.method);
            }

            List<MonoBehaviour> behaviours = Started();
            foreach (MonoBehaviour behaviour in behaviours) if (behaviour.m_started && Live(behaviour)) Send(behaviour, "Update");
            ResumeCoroutines(false);
            behaviours = Started();
            foreach (MonoBehaviour behaviour in behaviours) if (behaviour.m_started && Live(behaviour)) Send(behaviour, "LateUpdate");
            GUI.BeginFrame();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!Live(behaviour) || FindMethod(behaviour.GetType(), "OnGUI") == null) continue;
                foreach (EventType type in new[] { EventType.Layout, EventType.Repaint })
                {
                    Event.current = new Event { type = type, mousePosition = Event.current.mousePosition };
                    GUI.BeginPass();
                    Send(behaviour, "OnGUI");
                }
            }
            ResumeCoroutines(true);
            foreach (Action action in s_frameEnd.ToArray()) Guard(action);
            s_frameEnd.Clear();
        }

        // The running behaviours, Start sent to those enabled since the last pass.
        static List<MonoBehaviour> Started()
        {
            List<MonoBehaviour> behaviours = Running();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.m_started || !Live(behaviour)) continue;
                behaviour.m_started = true;
                Send(behaviour, "Start");
            }
            return behaviours;
        }

        static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.s_scene.ToArray())
                if (go.activeInHierarchy) list.AddRange(go.m_components.OfType<MonoBehaviour>());
            return list;
        }
        static bool Live(Behaviour behaviour) { return !behaviour.m_destroyed && behaviour.isActiveAndEnabled; }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo method;
            if (s_methods.TryGetValue(key, out method)) return method;
            for (Type t = type; t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return s_methods[key] = method;
        }

        // Calls the named method, as Unity sends a message; a coroutine method starts as a coroutine.
        internal static bool Send(Object target, string name, object argument = null)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null) return false;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { argument };
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        static void Guard(Action action)
        {
            try { action(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void After(float seconds, Action action) { s_timers.Add(new Timer { due = Time.unscaledTime + seconds, action = action }); }
        internal static void AtFrameEnd(Action action) { s_frameEnd.Add(action); }

        // ---- Invoke ----
        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_timers.Add(new Timer { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_timers.RemoveAll(t => t.owner == owner && (method == null || t.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_timers.Any(t => t.owner == owner && (method == null || t.method == method));
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var coroutine = new Coroutine(owner, routine);
            s_coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, object routine)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
                if (c.m_owner == owner && (c == routine || c.m_routine == routine || (routine is string && c.m_routine.GetType().Name.Contains("<" + routine + ">"))))
                    Finish(c);
        }
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines.ToArray()) if (c.m_owner == owner) Finish(c);
        }
        static void Finish(Coroutine c) { c.m_done = true; s_coroutines.Remove(c); }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done) continue;
                if (!c.m_owner || !c.m_owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if ((c.m_waitFor is WaitForEndOfFrame) != endOfFrame || Waiting(c)) continue;
                Advance(c);
            }
        }

        static bool Waiting(Coroutine c)
        {
            object wait = c.m_waitFor;
            if (wait is WaitForSeconds) return Time.time < c.m_resumeTime;
            if (wait is Coroutine) return !((Coroutine)wait).m_done;
            if (wait is AsyncOperation) return !((AsyncOperation)wait).isDone;
            if (wait is CustomYieldInstruction) return ((CustomYieldInstruction)wait).keepWaiting;
            return false;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.m_routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { Finish(c); return; }
            object wait = c.m_routine.Current;
            if (wait is IEnumerator && !(wait is CustomYieldInstruction)) wait = StartCoroutine(c.m_owner, (IEnumerator)wait);
            c.m_waitFor = wait;
            if (wait is WaitForSeconds) c.m_resumeTime = Time.time + ((WaitForSeconds)wait).m_seconds;
        }
    }
}
