// Stand-in for the engine's player loop. The host registers a builder for each scene's build index
// and calls RunFrame; a frame runs the Starts that are due, FixedUpdate and one physics step, Update,
// coroutines and invokes, LateUpdate, visibility messages, end-of-frame coroutines, destroys and a
// pending scene load. Messages are found by name, as the engine sends them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameStep = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static int lastId;
        internal static int frame;

        /// <summary>
        /// Exceptions thrown inside messages and coroutines: logged and kept, and the frame goes on.
        /// </summary>
        public static readonly List<Exception> errors = new List<Exception>();

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        internal static int NextId() => ++lastId;

        internal static bool IsCoreType(Type type) =>
            type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) ||
            type == typeof(MonoBehaviour) || type == typeof(Transform);

        /// <summary>
        /// Live objects in the order they were made.
        /// </summary>
        public static IReadOnlyList<GameObject> AllObjects => objects;

        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>
        /// Destroys the scene's objects, except those kept by DontDestroyOnLoad, and builds the new one.
        /// </summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            SceneManager.activeIndex = buildIndex;
            scenes[buildIndex]();
        }

        public static void RunFrame(float step = frameStep)
        {
            frame++;
            // fixedDeltaTime is overwritten with each frame's step here; in Unity it is a project
            // setting that running frames leave unchanged.
            Time.fixedDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            ForEachBehaviour(b => b is MonoBehaviour m && !m.started && b.enabledFlag, b =>
            {
                ((MonoBehaviour)b).started = true;
                Send(b, "Start");
            });
            // Each frame gets exactly one FixedUpdate pass and one physics step, over the scaled
            // frame time, and none while timeScale is 0. Unity instead runs as many fixed steps of
            // fixedDeltaTime as the elapsed game time holds, so a frame there can have zero, one
            // or several.
            if (Time.timeScale > 0)
            {
                ForEachStarted("FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            ForEachStarted("Update");
            RunCoroutines(false);
            RunInvokes();
            ForEachStarted("LateUpdate");
            Renderer.UpdateVisibility();
            RunCoroutines(true);
            foreach (Object obj in pendingDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            pendingDestroy.Clear();
            SceneManager.Advance();
        }

        public static void Run(float seconds, float step = frameStep)
        {
            for (int i = 0, n = (int)Math.Round(seconds / step); i < n; i++)
            {
                RunFrame(step);
            }
        }

        /// <summary>
        /// Starts over with no objects, time at zero and no connection, for a new session or test.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            errors.Clear();
            scenes.Clear();
            Physics2D.contacts.Clear();
            SceneManager.Clear();
            frame = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            Application.internetReachability = NetworkReachability.NotReachable;
        }

        private static void ForEachBehaviour(Func<Behaviour, bool> filter, Action<Behaviour> action)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && b.awoken && !b.destroyed && filter(b) && go.activeInHierarchy)
                    {
                        action(b);
                    }
                }
            }
        }

        private static void ForEachStarted(string message) =>
            ForEachBehaviour(b => b.enabledFlag && b is MonoBehaviour m && m.started, b => Send(b, message));

        internal static void Activate(Component component)
        {
            if (component is Behaviour b && !b.destroyed)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (b.enabledFlag && b.gameObject.activeInHierarchy)
                {
                    Send(b, "OnEnable");
                }
            }
        }

        /// <summary>
        /// Sends Awake and OnEnable, or OnDisable, through the part of the hierarchy that changed,
        /// and stops the coroutines of what went inactive.
        /// </summary>
        internal static void HierarchyChanged(GameObject root, bool nowActive)
        {
            var changed = new List<GameObject>();
            Collect(root, changed);
            foreach (GameObject go in changed)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (nowActive && go.activeInHierarchy)
                    {
                        Activate(c);
                    }
                    else if (!nowActive)
                    {
                        if (c is Behaviour b && b.awoken && b.enabledFlag)
                        {
                            Send(b, "OnDisable");
                        }
                        if (c is Renderer r)
                        {
                            r.visible = false;
                        }
                        foreach (Coroutine co in coroutines)
                        {
                            if (ReferenceEquals(co.owner, c))
                            {
                                co.stopped = true;
                            }
                        }
                    }
                }
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeFlag)
                {
                    Collect(child.gameObject, into);
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            // Destroying a component only unlists and marks it, and destroying an object sends no
            // OnDestroy to any behaviour. Only OnDisable is sent, through HierarchyChanged, and
            // only when the object was active. Unity sends OnDisable and OnDestroy to an awoken,
            // enabled behaviour that is destroyed.
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            var go = (GameObject)obj;
            if (go.activeInHierarchy)
            {
                HierarchyChanged(go, false);
            }
            go.transform.parent?.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform)
            {
                MarkDestroyed(child.gameObject);
            }
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            objects.Remove(go);
            coroutines.RemoveAll(co => ReferenceEquals(co.owner.gameObject, go));
            invokes.RemoveAll(i => ReferenceEquals(i.owner.gameObject, go));
        }

        /// <summary>
        /// Sends a message to every behaviour of the object, enabled or not, as the engine does for
        /// physics messages.
        /// </summary>
        internal static void SendToObject(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && go.activeInHierarchy)
                {
                    Send(b, message, argument);
                }
            }
        }

        internal static void Send(Behaviour target, string message, object argument = null)
        {
            MethodInfo method = FindMessage(target.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (!messages.TryGetValue((type, message), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                messages[(type, message)] = found;
            }
            return found;
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        /// <summary>
        /// Runs a coroutine's body up to its next yield and notes what it waits for.
        /// </summary>
        internal static void Resume(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more || c.stopped)
            {
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            c.yieldFrame = frame;
            if (c.wait is WaitForSeconds seconds)
            {
                c.resumeAt = Time.time + seconds.seconds;
            }
        }

        private static bool Ready(Coroutine c)
        {
            if (c.yieldFrame >= frame)
            {
                return false;
            }
            switch (c.wait)
            {
                case WaitForSeconds _:
                    return Time.time >= c.resumeAt - 1e-4f;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case Coroutine inner:
                    return inner.done || inner.stopped;
                default:
                    return true;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.stopped)
                {
                    continue;
                }
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    c.stopped = true;
                    continue;
                }
                bool atEnd = c.wait is WaitForEndOfFrame;
                if (endOfFrame ? atEnd : !atEnd && Ready(c))
                {
                    Resume(c);
                }
            }
            coroutines.RemoveAll(c => c.done || c.stopped);
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.gameObject.activeInHierarchy && Time.time >= i.due && invokes.Contains(i))
                {
                    i.due += i.repeat;
                    Send(i.owner, i.method);
                }
            }
        }
    }
}
