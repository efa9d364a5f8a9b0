// Not part of Unity: the stand-in's own player loop, which the host drives. It keeps the scene table, the
// objects of the active scene, the lifecycle messages, the coroutines, the end-of-frame destruction and the
// scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds of game time that one frame takes.</summary>
        public static float FrameStep = 1f / 30f;
        public static int FrameCount { get; private set; }
        /// <summary>Exceptions thrown by the game's code; Unity logs them and goes on, and so does this.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static event Action EarlyUpdate;
        internal static event Action FixedStep;

        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
        private static readonly object EndOfFrame = new object();
        private static bool building;
        private static int pendingLoad = -1;
        private static AsyncOperation pendingOperation;
        private static int order;

        internal static int LoadedLevel { get; private set; }
        internal static string LoadedLevelName { get; private set; } = "";

        /// <summary>Adds a scene to the table (its index is its place in the table) or replaces it by name.</summary>
        public static void RegisterScene(string name, Action build)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            KeyValuePair<string, Action> scene = new KeyValuePair<string, Action>(name, build);
            if (index < 0)
            {
                scenes.Add(scene);
            }
            else
            {
                scenes[index] = scene;
            }
        }

        /// <summary>Loads a scene now, as Unity does for the first scene of the game.</summary>
        public static void LoadScene(string name)
        {
            Load(SceneIndex(name));
        }

        /// <summary>Takes the object and its children out of the scene: a prefab that gets no messages.</summary>
        public static GameObject AsPrefab(GameObject go)
        {
            SetInScene(go, false);
            return go;
        }

        /// <summary>Destroys every object, kept ones too, and starts game time again: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            Errors.Clear();
            pendingLoad = -1;
            pendingOperation = null;
            FrameCount = 0;
            LoadedLevel = 0;
            LoadedLevelName = "";
            Time.Reset();
            Random.InitState(0);
            Input.Reset();
            PlayerPrefs.Reload();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            FrameCount++;
            // Game time moves by the same fixed step every frame. In Unity, the frame time varies
            // with real time.
            Time.Advance(FrameStep);
            RunStarts();
            // FixedUpdate runs exactly once per frame here. Unity runs it once for each fixed
            // timestep that fits in the elapsed time, so a frame may have none or several.
            ForEachBehaviour("FixedUpdate");
            FixedStep?.Invoke();
            RunStarts();
            EarlyUpdate?.Invoke();
            ForEachBehaviour("Update");
            ResumeCoroutines(false);
            ForEachBehaviour("LateUpdate");
            ResumeCoroutines(true);
            ProcessDestroys();
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                Load(index);
            }
        }

        /// <summary>Sends a message to every active behaviour that has it, as Unity does for OnApplicationPause.</summary>
        public static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                MethodInfo method = FindMessage(b.GetType(), message);
                if (method != null && b.gameObject.activeInHierarchy)
                {
                    Invoke(b, method, method.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(o => !o.destroyed).ToList();
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static void RequestLoad(int index, AsyncOperation operation)
        {
            pendingLoad = index;
            pendingOperation = operation;
        }

        internal static int SceneIndex(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                // An unknown scene name throws here. Unity's SceneManager.LoadScene logs an error
                // and loads nothing.
                throw new ArgumentException("Scene '" + name + "' is not in the scene table.");
            }
            return index;
        }

        private static void Load(int index)
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keptOnLoad).ToList())
            {
                DestroyNow(go);
            }
            LoadedLevel = index;
            LoadedLevelName = scenes[index].Key;
            building = true;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
            {
                Activate(go);
            }
            if (pendingOperation != null)
            {
                pendingOperation.isDone = true;
                pendingOperation = null;
            }
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            go.sceneOrder = ++order;
            objects.Add(go);
        }

        private static void SetInScene(GameObject go, bool inScene)
        {
            if (go.inScene != inScene)
            {
                go.inScene = inScene;
                if (inScene)
                {
                    objects.Add(go);
                }
                else
                {
                    objects.Remove(go);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                SetInScene(child.gameObject, inScene);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (go.inScene && !building && go.activeInHierarchy)
            {
                Wake(c);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.inScene || building || go.activeInHierarchy == wasActive)
            {
                return;
            }
            if (wasActive)
            {
                Deactivate(go);
            }
            else
            {
                Activate(go);
            }
        }

        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            Transform parent = go.transform.parent;
            if (parent != null && parent.gameObject.inScene != go.inScene)
            {
                SetInScene(go, parent.gameObject.inScene);
            }
            ActiveChanged(go, wasActive);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            GameObject go = b.gameObject;
            if (go == null || !go.inScene || building || !b.awoken || !go.activeInHierarchy)
            {
                return;
            }
            if (b.enabled && !b.enableCalled)
            {
                b.enableCalled = true;
                Send(b, "OnEnable");
            }
            else if (!b.enabled && b.enableCalled)
            {
                b.enableCalled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || !go.inScene)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        private static void Wake(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b != null && !b.destroyed && b.enabled && !b.enableCalled && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Send(b, "OnEnable");
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.enableCalled)
                {
                    b.enableCalled = false;
                    Send(b, "OnDisable");
                }
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(m, null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!toDestroy.Contains(obj))
            {
                toDestroy.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy && go.inScene)
                {
                    Deactivate(go);
                }
                DestroyTree(go);
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                return;
            }
            Component c = obj as Component;
            if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (c != null)
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.enableCalled)
                {
                    b.enableCalled = false;
                    Send(b, "OnDisable");
                }
                if (c.awoken)
                {
                    Send(c, "OnDestroy");
                }
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(m, null);
                }
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken)
                {
                    Send(c, "OnDestroy");
                }
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(m, null);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is MonoBehaviour m && m.awoken && m.enabled)
                        {
                            list.Add(m);
                        }
                    }
                }
            }
            return list;
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    MethodInfo start = FindMessage(b.GetType(), "Start");
                    if (start == null)
                    {
                        continue;
                    }
                    object result = Invoke(b, start, null);
                    if (result is IEnumerator routine)
                    {
                        StartCoroutine(b, routine, null);
                    }
                }
            }
        }

        private static void ForEachBehaviour(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    Send(b, message);
                }
            }
        }

        private static void Send(Component target, string message)
        {
            MethodInfo method = FindMessage(target.GetType(), message);
            if (method != null && method.GetParameters().Length == 0)
            {
                object result = Invoke(target, method, null);
                if (result is IEnumerator routine && target is MonoBehaviour m)
                {
                    StartCoroutine(m, routine, null);
                }
            }
        }

        internal static MethodInfo FindMessage(Type type, string name)
        {
            Tuple<Type, string> key = Tuple.Create(type, name);
            MethodInfo found;
            if (messages.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            messages[key] = found;
            return found;
        }

        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, owner) && (methodName == null || c.methodName == methodName))
                {
                    c.done = true;
                }
            }
        }

        private static void Step(Coroutine c)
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
            if (!more)
            {
                c.done = true;
                return;
            }
            // As in Unity, waiting coroutines resume in the order they yielded, not the order they started.
            coroutines.Remove(c);
            coroutines.Add(c);
            object current = c.routine.Current;
            c.waitingOn = null;
            c.resumeAt = Time.time;
            if (current is WaitForSeconds wait)
            {
                c.resumeAt = Time.time + wait.seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                c.waitingOn = EndOfFrame;
            }
            else if (current is Coroutine || current is AsyncOperation)
            {
                c.waitingOn = current;
            }
            else if (current is IEnumerator nested)
            {
                c.waitingOn = StartCoroutine(c.owner, nested, null);
            }
            c.stepFrame = FrameCount;
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                bool ready;
                if (endOfFrame)
                {
                    ready = c.waitingOn == EndOfFrame;
                }
                else if (c.waitingOn == EndOfFrame || c.stepFrame == FrameCount)
                {
                    ready = false;
                }
                else if (c.waitingOn is Coroutine nested)
                {
                    ready = nested.done;
                }
                else if (c.waitingOn is AsyncOperation operation)
                {
                    ready = operation.isDone;
                }
                else
                {
                    ready = Time.time >= c.resumeAt - 1e-5f;
                }
                if (ready)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
