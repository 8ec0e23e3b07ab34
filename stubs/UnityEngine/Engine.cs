// Stand-in for the Unity engine's player loop (UnityEngine): frames on a simulated clock, the
// lifecycle messages Unity sends by name, coroutines, and the host entry that plays the engine's
// part for the start example and the tests. It lets the game's scripts run; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using GooglePlayGames;
using PlayFab;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityEngine
{
    /// <summary>
    /// The host entry, not a Unity member: runs frames, feeds the input that devices and on-screen
    /// controls would give, and restarts or resets the engine.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>Simulated seconds per frame.</summary>
        public const float FrameTime = 0.02f;

        /// <summary>Every line the engine and the scripts logged, errors included.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Lines logged as errors and exceptions the engine caught.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void Frames(int count = 1)
        {
            for (var i = 0; i < count; i++) Engine.Frame();
        }

        public static void Seconds(float seconds)
        {
            Frames(Mathf.CeilToInt(seconds / FrameTime - 0.001f));
        }

        public static void SetAxis(string name, float value) { Input.State.SetAxis(name, value); }

        /// <summary>A button or key (by its KeyCode name) held down or let go.</summary>
        public static void SetButton(string name, bool down) { Input.State.SetButton(name, down); }

        public static void SetOnScreenAxis(string name, float value) { CrossPlatformInputManager.State.SetAxis(name, value); }

        public static void SetOnScreenButton(string name, bool down) { CrossPlatformInputManager.State.SetButton(name, down); }

        /// <summary>The state the animator plays on a layer, as its state machine would reach it.</summary>
        public static void SetAnimatorState(Animator animator, int layer, string state) { animator.States[layer] = state; }

        /// <summary>Calls an animation event on the object's scripts, as an animation clip would.</summary>
        public static void AnimationEvent(GameObject target, string function)
        {
            foreach (var behaviour in target.GetComponents<MonoBehaviour>()) Engine.Send(behaviour, function);
        }

        /// <summary>Marks a photon view as owned by another player.</summary>
        public static void SetRemote(PhotonView view) { view.owner.IsLocal = false; }

        /// <summary>
        /// Quits and starts the app again: objects, time, input and the server session go; saved
        /// prefs and the servers' own data stay.
        /// </summary>
        public static void Restart()
        {
            // Quitting sends no messages: every object is simply gone.
            foreach (var go in Engine.Objects)
            {
                go.Destroyed = true;
                foreach (var component in go.Components) component.Destroyed = true;
            }
            Engine.Clear();
            Input.State.Clear();
            CrossPlatformInputManager.State.Clear();
            DOTween.Clear();
            PlayFabHost.Restart();
            Log.Clear();
            Errors.Clear();
        }

        /// <summary>A new machine: Restart, with prefs and every stand-in server cleared too.</summary>
        public static void Reset()
        {
            Restart();
            PlayerPrefs.Values.Clear();
            PlayFabHost.Reset();
            GoogleHost.Reset();
            StoreHost.Reset();
            AdHost.Reset();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = EngineHost.FrameTime;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSecondsRealtime(float time) { Seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator Routine;
        internal MonoBehaviour Owner;
        internal object Current;
        internal float Until;
        internal int Frame;
        internal bool Stopped;
    }

    /// <summary>The player loop: one call of Frame is one frame.</summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> Routines = new List<Coroutine>();
        private static readonly List<KeyValuePair<float, Object>> Doomed = new List<KeyValuePair<float, Object>>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> Messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
        private static List<Action> _later = new List<Action>();

        /// <summary>Runs an action on the next frame, the way a service answers a request.</summary>
        internal static void Later(Action action) { _later.Add(action); }

        internal static void Clear()
        {
            Objects.Clear();
            Behaviours.Clear();
            Routines.Clear();
            Doomed.Clear();
            _later = new List<Action>();
            Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0f;
            Time.frameCount = 0;
        }

        internal static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = EngineHost.FrameTime;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup = Time.time;

            var due = _later;
            _later = new List<Action>();
            foreach (var action in due) Guard(action);
            foreach (var doomed in Doomed.Where(d => d.Key <= Time.time).ToArray())
            {
                Doomed.Remove(doomed);
                DestroyNow(doomed.Value);
            }

            foreach (var b in Live()) Started(b);
            foreach (var b in Live()) Call(b, "FixedUpdate");
            foreach (var b in Live()) Call(b, "Update");
            Resume(false);
            foreach (var b in Live())
            {
                var animator = b.GetComponent<Animator>();
                if (animator != null && animator.enabled) Call(b, "OnAnimatorIK");
            }
            DOTween.Tick(Time.deltaTime);
            Resume(true);
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            return Behaviours.ToArray().Where(b => !b.Destroyed && b.enabled && b.gameObject.activeInHierarchy);
        }

        private static void Started(MonoBehaviour b)
        {
            if (b.IsStarted) return;
            b.IsStarted = true;
            Send(b, "Start");
        }

        private static void Call(MonoBehaviour b, string message)
        {
            if (b.Destroyed || !b.enabled || !b.gameObject.activeInHierarchy) return;
            Started(b);
            Send(b, message);
        }

        /// <summary>Calls a message method by name, private ones too, as Unity does.</summary>
        internal static void Send(MonoBehaviour b, string message)
        {
            var key = Tuple.Create(b.GetType(), message);
            MethodInfo method;
            if (!Messages.TryGetValue(key, out method))
            {
                for (var t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                Messages[key] = method;
            }
            if (method == null) return;
            Guard(() =>
            {
                var result = method.Invoke(b, method.GetParameters().Length == 0 ? null : new object[] { 0 });
                var routine = result as IEnumerator;
                if (routine != null) b.StartCoroutine(routine);
            });
        }

        /// <summary>An exception in a script is logged and the frame goes on, as in Unity.</summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        internal static void Awaken(MonoBehaviour b)
        {
            b.IsAwake = true;
            Send(b, "Awake");
            if (!b.Destroyed && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        /// <summary>An object turned active or inactive in the hierarchy, with its children.</summary>
        internal static void Activated(GameObject go, bool active)
        {
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                if (b.Destroyed) continue;
                if (active && !b.IsAwake) Awaken(b);
                else if (b.enabled) Send(b, active ? "OnEnable" : "OnDisable");
                if (!active) Stop(c => c.Owner == b);
            }
            foreach (var child in go.transform.Children.ToArray())
                if (child.gameObject.activeSelf) Activated(child.gameObject, active);
        }

        internal static void DestroyLater(Object obj, float seconds)
        {
            Doomed.Add(new KeyValuePair<float, Object>(Time.time + seconds, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.Children.ToArray()) DestroyNow(child.gameObject);
                foreach (var part in go.Components.ToArray()) DestroyNow(part);
                go.transform.parent = null;
                Objects.Remove(go);
            }
            var b = obj as MonoBehaviour;
            if (b != null)
            {
                if (b.IsAwake && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                if (b.IsAwake) Send(b, "OnDestroy");
                Stop(c => c.Owner == b);
                Behaviours.Remove(b);
            }
            var component = obj as Component;
            if (component != null && !(component is Transform)) component.gameObject.Components.Remove(component);
            obj.Destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { Routine = routine, Owner = owner };
            Routines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(Func<Coroutine, bool> which)
        {
            foreach (var c in Routines.Where(which).ToArray())
            {
                c.Stopped = true;
                Routines.Remove(c);
            }
        }

        private static void Step(Coroutine c)
        {
            var more = false;
            Guard(() => more = c.Routine.MoveNext());
            if (!more || c.Stopped)
            {
                Routines.Remove(c);
                return;
            }
            c.Current = c.Routine.Current;
            c.Frame = Time.frameCount;
            var wait = c.Current as WaitForSeconds;
            var realtime = c.Current as WaitForSecondsRealtime;
            c.Until = wait != null ? Time.time + wait.Seconds : realtime != null ? Time.realtimeSinceStartup + realtime.Seconds : 0f;
        }

        /// <summary>Resumes the coroutines whose wait is over, at the end of the frame or before.</summary>
        private static void Resume(bool endOfFrame)
        {
            foreach (var c in Routines.ToArray())
            {
                if (c.Stopped || (c.Current is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && (c.Frame >= Time.frameCount || Time.time < c.Until - 0.0001f)) continue;
                Step(c);
            }
        }
    }
}
