// Stand-in for the Unity engine's player loop: the host calls PlayerLoop.Tick once a frame, which runs the
// messages, coroutines and end-of-frame destroys in Unity's order. Also Time, Debug and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<(Object Target, float Time)> _destroys = new();

        public static event Action OnEarlyUpdate;
        public static event Action OnUpdate;
        public static event Action OnEndOfFrame;
        public static event Action OnReset;

        public static void Tick(float deltaTime)
        {
            // Continuations completed during the frame must run inline on this thread, as on Unity's main thread.
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                Frame(deltaTime);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        private static void Frame(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            Time.frameCount++;
            SceneManager.ProcessPendingLoad();
            Raise(OnEarlyUpdate);
            Lifecycle.RunStarts();
            Lifecycle.Broadcast("Update");
            Coroutines.Run(false);
            Raise(OnUpdate);
            Lifecycle.Broadcast("LateUpdate");
            Coroutines.Run(true);
            Raise(OnEndOfFrame);
            foreach (var entry in _destroys.Where(d => d.Time <= Time.time).ToList())
            {
                _destroys.Remove(entry);
                Lifecycle.Destroy(entry.Target);
            }
        }

        // As in Unity, an exception in one callback is logged and the frame goes on.
        private static void Raise(Action callbacks)
        {
            foreach (var callback in callbacks?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try
                {
                    ((Action)callback)();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ScheduleDestroy(Object target, float delay) => _destroys.Add((target, Time.time + delay));

        public static void Reset()
        {
            foreach (var scene in SceneManager.AllScenes())
            {
                foreach (var root in scene.Roots.ToList())
                {
                    Lifecycle.Destroy(root);
                }
            }

            _destroys.Clear();
            Coroutines.Clear();
            Lifecycle.Clear();
            SceneManager.Clear();
            Resources.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            OnReset?.Invoke();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Stored only, since no FixedUpdate is ever sent here; Unity runs FixedUpdate steps at
        /// this interval.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Debug
    {
        public static event Action<string> Printed;

        internal static void Write(string line)
        {
            Console.WriteLine(line);
            Printed?.Invoke(line);
        }

        public static void Log(object message, Object context = null) => Write(message?.ToString() ?? "Null");

        public static void LogError(object message, Object context = null) => Write($"[error] {message}");

        public static void LogException(Exception exception, Object context = null) => Write($"[exception] {exception}");

        /// <summary>
        /// Draws nothing, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction)
        {
        }
    }

    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new();
        private static readonly List<Behaviour> _live = new();
        private static readonly List<Behaviour> _toStart = new();

        internal static void Clear()
        {
            _live.Clear();
            _toStart.Clear();
        }

        private static MethodInfo Find(Type type, string message)
        {
            if (!_messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }

                _messages[(type, message)] = method;
            }

            return method;
        }

        internal static void Send(Behaviour target, string message)
        {
            var method = Find(target.GetType(), message);
            if (method == null)
            {
                return;
            }

            try
            {
                var result = method.Invoke(target, null);
                if (result is IEnumerator routine && target is MonoBehaviour behaviour)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static int Order(Behaviour b)
            => b.GetType().GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;

        internal static void Activate(Component component)
        {
            if (component is not Behaviour b || b._destroyed)
            {
                return;
            }

            if (!b._awoken)
            {
                b._awoken = true;
                _live.Add(b);
                Send(b, "Awake");
            }

            if (b._enabled && b.gameObject.activeInHierarchy)
            {
                Enable(b);
            }
        }

        internal static void Enable(Behaviour b)
        {
            if (b._onEnabled)
            {
                return;
            }

            b._onEnabled = true;
            Send(b, "OnEnable");
            if (!b._started)
            {
                _toStart.Add(b);
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (b._onEnabled)
            {
                b._onEnabled = false;
                Send(b, "OnDisable");
            }
        }

        // Runs the messages when a change of parent, scene or active flag switched the object on or off.
        internal static void Refresh(GameObject go, bool wasActive)
        {
            if (wasActive == go.activeInHierarchy || go._scene.Loading)
            {
                return;
            }

            if (wasActive)
            {
                DeactivateTree(go);
            }
            else
            {
                ActivateTree(go);
            }
        }

        internal static void ActivateTree(GameObject root) => ActivateAll(root.Tree().Where(go => go.activeInHierarchy).SelectMany(go => go._components).ToList());

        internal static void ActivateAll(List<Component> components)
        {
            foreach (var component in components.OfType<Behaviour>().OrderBy(Order).ToList())
            {
                Activate(component);
            }
        }

        internal static void DeactivateTree(GameObject root)
        {
            foreach (var go in root.Tree())
            {
                foreach (var b in go._components.OfType<Behaviour>().ToList())
                {
                    Disable(b);
                    if (b is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb);
                    }
                }
            }
        }

        internal static void RunStarts()
        {
            var pending = _toStart.ToList();
            _toStart.Clear();
            foreach (var b in pending.Where(b => !b._started && !b._destroyed))
            {
                if (b._onEnabled)
                {
                    b._started = true;
                    Send(b, "Start");
                }
                else
                {
                    _toStart.Add(b);
                }
            }
        }

        internal static void Broadcast(string message)
        {
            // Runs in the order the behaviours woke up; Unity also orders Update and LateUpdate by
            // script execution order.
            foreach (var b in _live.ToList())
            {
                if (b._onEnabled && !b._destroyed && b._started)
                {
                    Send(b, message);
                }
            }
        }

        internal static void Destroy(Object target)
        {
            if (target._destroyed)
            {
                return;
            }

            if (target is GameObject go)
            {
                var gameObjects = go.Tree().ToList();
                go.transform._parent?._children.Remove(go.transform);
                go.transform._parent = null;
                go._scene.Roots.Remove(go);
                foreach (var child in gameObjects)
                {
                    foreach (var component in child._components.ToList())
                    {
                        DestroyComponent(component);
                    }

                    child._destroyed = true;
                }
            }
            else if (target is Transform transform)
            {
                // Destroys the whole object, while Unity refuses to destroy a Transform and logs
                // an error instead.
                Destroy(transform.gameObject);
            }
            else if (target is Component component)
            {
                DestroyComponent(component);
                component.gameObject._components.Remove(component);
            }
            else
            {
                target._destroyed = true;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is Behaviour b)
            {
                Disable(b);
                if (b is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                }

                if (b._awoken)
                {
                    Send(b, "OnDestroy");
                }

                _live.Remove(b);
            }

            component._destroyed = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new();
        internal object Wait;
        internal int WaitFrame;
        internal float WakeTime;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Stack.Push(routine);
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new();

        internal static void Clear() => _running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }

            var coroutine = new Coroutine(owner, routine);
            _running.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.Done = true;
                _running.Remove(coroutine);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var coroutine in _running.Where(c => c.Owner == (object)owner).ToList())
            {
                Stop(coroutine);
            }
        }

        private static void Advance(Coroutine c)
        {
            while (c.Stack.Count > 0 && !c.Done)
            {
                var top = c.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }

                if (!more)
                {
                    c.Stack.Pop();
                    continue;
                }

                if (top.Current is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }

                c.Wait = top.Current;
                c.WaitFrame = Time.frameCount;
                c.WakeTime = Time.time + (c.Wait is WaitForSeconds w ? w.Seconds : 0f);
                return;
            }

            Stop(c);
        }

        private static bool IsReady(Coroutine c, bool endOfFrame) => c.Wait switch
        {
            WaitForEndOfFrame => endOfFrame,
            Coroutine other => other.Done,
            AsyncOperation operation => operation.isDone,
            _ => !endOfFrame && Time.frameCount > c.WaitFrame && Time.time >= c.WakeTime,
        };

        internal static void Run(bool endOfFrame)
        {
            foreach (var c in _running.ToList())
            {
                if (c.Done)
                {
                    continue;
                }

                if (!c.Owner || !c.Owner.gameObject.activeInHierarchy)
                {
                    Stop(c);
                }
                else if (IsReady(c, endOfFrame))
                {
                    Advance(c);
                }
            }
        }
    }
}
