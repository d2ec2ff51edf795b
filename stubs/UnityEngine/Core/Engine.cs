// The engine stand-in's own entry point and frame loop (not Unity's API): it stands in for the Unity
// player that runs the scripts. Start loads the first scene; RunFrames advances Time by FrameTime and
// runs the MonoBehaviour life cycle, the physics steps' trigger messages and coroutines, on the caller's
// thread. Frames run as fast as they can, except that a frame waits (up to FrameTime) while a WWW is
// fetching, and RunUntil gives background threads (sockets) a millisecond between frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame moves Time on by this fixed step, unlike Unity, whose deltaTime follows the
        /// real time a frame took, so a run gives the same times each run and FixedUpdate steps fit
        /// into it by count.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        private sealed class PendingDestroy
        {
            public Object Target;
            public float Due;
        }

        private sealed class PendingScene
        {
            public string Name;
            public LoadSceneMode Mode;
        }

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<PendingDestroy> _destroys = new List<PendingDestroy>();
        private static readonly Dictionary<(Type, string, int, bool), MethodInfo> _methods = new Dictionary<(Type, string, int, bool), MethodInfo>();
        private static readonly List<PendingScene> _scenes = new List<PendingScene>();
        private static readonly ManualResetEventSlim _ioSignal = new ManualResetEventSlim(false);
        private static int _pendingIo;
        private static bool _inFrame;

        // Set by Application.Quit (the stand-in does not end the process).
        public static bool QuitRequested { get; private set; }

        internal static bool InFrame
        {
            get { return _inFrame; }
        }

        // Loads the first scene now.
        public static void Start(string firstScene)
        {
            // Unlike Unity, no scene file is read: LoadSceneNow finds the MonoBehaviour class
            // named after the scene, puts it on a new root object, fills its blank serialized
            // fields through Cloner and then wakes the tree.
            LoadSceneNow(firstScene, LoadSceneMode.Single);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        // Runs frames until done() answers true (checked before each frame); false when maxFrames ran out.
        // Each frame also waits a few real milliseconds, so answers from other threads and processes
        // (the network) come in as they would between a game's frames.
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                {
                    return true;
                }
                Frame();
                Thread.Sleep(3);
            }
            return done();
        }

        // Destroys every object (its contacts forgotten first: no trigger messages), sets the time back to 0 and
        // forgets the scene.
        public static void Reset()
        {
            Physics2D.Clear();
            foreach (GameObject go in _objects.ToArray())
            {
                if (go._transform._parent == null)
                {
                    DestroyNow(go);
                }
            }
            _objects.Clear();
            _behaviours.Clear();
            _destroys.Clear();
            _scenes.Clear();
            QuitRequested = false;
            SceneManager.Clear();
            Resources.ClearCache();
            Input.ResetState();
            PlayerPrefs.Forget();
            Time.ResetTime();
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go._destroyed)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go._components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c._destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static void Register(GameObject go)
        {
            go._sceneHandle = SceneManager.ActiveHandle;
            _objects.Add(go);
        }

        // Scene loads are done at the start of the next frame, as Unity does.
        internal static void RequestScene(string sceneName, LoadSceneMode mode)
        {
            _scenes.Add(new PendingScene { Name = sceneName, Mode = mode });
        }

        private static void LoadSceneNow(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in _objects.ToArray())
                {
                    if (!go._destroyed && go._transform._parent == null && !go._dontDestroyOnLoad && !go._isPrefab)
                    {
                        DestroyNow(go);
                    }
                }
            }
            Scene scene = SceneManager.Add(sceneName, mode);
            Type type = Cloner.FindBehaviourType(sceneName);
            if (type == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no MonoBehaviour class of that name");
            }
            else
            {
                GameObject go = new GameObject(sceneName);
                go._sceneHandle = scene.handle;
                // The scene's root is not written either: it takes the components asked of it (UIPanel, ...).
                go._blank = true;
                go._isPrefab = true;
                MonoBehaviour b = (MonoBehaviour)go.AddComponent(type);
                Cloner.FillBlankFields(b);
                go._isPrefab = false;
                go._blank = true;       // the scene's root object takes the components its scripts ask of it (UIPanel, ...)
                Refresh(go);
            }
        }

        private static void Frame()
        {
            _inFrame = true;
            Time.Advance(FrameTime);
            foreach (PendingScene p in _scenes.ToArray())
            {
                _scenes.Remove(p);
                LoadSceneNow(p.Name, p.Mode);
            }
            MonoBehaviour[] all = _behaviours.ToArray();
            foreach (MonoBehaviour b in all)
            {
                if (!b._started && !b._destroyed && b.isActiveAndEnabled)
                {
                    b._started = true;
                    MethodInfo start = FindLifeMethod(b.GetType(), "Start");
                    if (start != null && typeof(IEnumerator).IsAssignableFrom(start.ReturnType))
                    {
                        IEnumerator routine = (IEnumerator)Call(b, start, null);
                        if (routine != null && b.isActiveAndEnabled)
                        {
                            b.StartCoroutine(routine);
                        }
                    }
                    else
                    {
                        CallLife(b, "Start");
                    }
                }
            }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.AdvanceFixed();
                RunPhase(all, "FixedUpdate");
                Physics2D.Step();
            }
            RunPhase(all, "Update");
            RunCoroutines(all, false);
            RunPhase(all, "LateUpdate");
            RunCoroutines(all, true);
            // Destroy without a delay takes effect here, after LateUpdate and the end-of-frame
            // coroutines, while Unity removes such objects before rendering and so ahead of its
            // end-of-frame coroutines.
            foreach (PendingDestroy d in _destroys.ToArray())
            {
                if (d.Due <= Time.time)
                {
                    _destroys.Remove(d);
                    DestroyNow(d.Target);
                }
            }
            _behaviours.RemoveAll(b => b._destroyed);
            _objects.RemoveAll(go => go._destroyed);
            _inFrame = false;
            // Unity's frames never wait for downloads; here, while a WWW fetch is pending, the
            // frame waits up to one FrameTime or until IoEnded sets the signal. Resetting before
            // the second read keeps an IoEnded that comes between the two reads from being lost.
            if (Volatile.Read(ref _pendingIo) > 0)
            {
                _ioSignal.Reset();
                if (Volatile.Read(ref _pendingIo) > 0)
                {
                    _ioSignal.Wait(TimeSpan.FromSeconds(FrameTime));
                }
            }
        }

        // Background fetches (WWW) tell the frame loop when they start and end.
        internal static void IoStarted()
        {
            Interlocked.Increment(ref _pendingIo);
        }

        internal static void IoEnded()
        {
            Interlocked.Decrement(ref _pendingIo);
            _ioSignal.Set();
        }

        private static void RunPhase(MonoBehaviour[] all, string methodName)
        {
            foreach (MonoBehaviour b in all)
            {
                if (b._started && !b._destroyed && b.isActiveAndEnabled)
                {
                    CallLife(b, methodName);
                }
            }
        }

        private static void RunCoroutines(MonoBehaviour[] all, bool endOfFrame)
        {
            foreach (MonoBehaviour b in all)
            {
                foreach (Coroutine c in b._coroutines.ToArray())
                {
                    if (!c._done && !b._destroyed && IsReady(c, endOfFrame))
                    {
                        StepCoroutine(c);
                    }
                }
            }
        }

        private static bool IsReady(Coroutine c, bool endOfFrame)
        {
            object wait = c._wait;
            if (wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.time >= c._resumeAt;
            }
            if (wait is AsyncOperation)
            {
                return ((AsyncOperation)wait).isDone;
            }
            if (wait is Coroutine)
            {
                return ((Coroutine)wait)._done;
            }
            return Time.frameCount > c._waitFrame;
        }

        // Runs the coroutine up to its next yield; a yielded IEnumerator runs nested, as in Unity.
        internal static void StepCoroutine(Coroutine c)
        {
            while (!c._done)
            {
                IEnumerator top = c._stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Stop();
                    return;
                }
                if (c._done)
                {
                    return;
                }
                if (!more)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0)
                    {
                        c.Stop();
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c._stack.Push((IEnumerator)y);
                    continue;
                }
                c._wait = y;
                c._waitFrame = Time.frameCount;
                if (y is WaitForSeconds)
                {
                    c._resumeAt = Time.time + ((WaitForSeconds)y).m_Seconds;
                }
                return;
            }
        }

        // Awake and OnEnable when a behaviour becomes active, OnDisable when it stops being so;
        // coroutines stop when its GameObject is deactivated.
        internal static void Refresh(GameObject go)
        {
            Refresh(go, true);
        }

        internal static void Refresh(GameObject go, bool recursive)
        {
            if (go == null)
            {
                return;
            }
            // A tree that comes alive wakes as a whole (Awake) before its scripts are enabled: a script's
            // OnEnable finds the parts below it awake, as a prefab's would be.
            if (recursive)
            {
                foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    if (!b._awoken && !b._destroyed && b._gameObject.activeInHierarchy)
                    {
                        b._awoken = true;
                        _behaviours.Add(b);
                        CallLife(b, "Awake");
                    }
                }
            }
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    Refresh(b);
                }
            }
            if (recursive)
            {
                foreach (Transform child in go._transform._children.ToArray())
                {
                    Refresh(child._gameObject, true);
                }
            }
        }

        private static void Refresh(MonoBehaviour b)
        {
            if (b._destroyed)
            {
                return;
            }
            if (!b._awoken && b._gameObject.activeInHierarchy)
            {
                b._awoken = true;
                _behaviours.Add(b);
                CallLife(b, "Awake");
            }
            if (b._destroyed)
            {
                return;
            }
            bool shouldBeEnabled = b._awoken && b.isActiveAndEnabled;
            if (shouldBeEnabled && !b._onEnableCalled)
            {
                b._onEnableCalled = true;
                CallLife(b, "OnEnable");
            }
            else if (!shouldBeEnabled && b._onEnableCalled)
            {
                b._onEnableCalled = false;
                CallLife(b, "OnDisable");
            }
            if (!b._gameObject.activeInHierarchy)
            {
                b.StopAllCoroutines();
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is Collider2D && !behaviour._enabled)
            {
                Physics2D.Disabled((Collider2D)behaviour);
            }
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b != null && b._gameObject != null)
            {
                Refresh(b);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            // Without a delay: at the end of this frame (or of the next one, when called between frames).
            _destroys.Add(new PendingDestroy { Target = obj, Due = delay > 0f ? Time.time + delay : float.MinValue });
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj._destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                // As in Unity, the colliders that go (on it and below it) leave their contacts while still whole.
                foreach (Collider2D collider in go.GetComponentsInChildren<Collider2D>(true))
                {
                    Physics2D.Disabled(collider);
                }
                DestroyGameObject(go);
                if (go._transform._parent != null)
                {
                    go._transform._parent._children.Remove(go._transform);
                }
                return;
            }
            Component c = obj as Component;
            if ((object)c == null)
            {
                obj._destroyed = true;
                return;
            }
            if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (c is Collider2D)
            {
                Physics2D.Disabled((Collider2D)c);
            }
            DestroyComponent(c);
            c._gameObject._components.Remove(c);
        }

        private static void DestroyGameObject(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b._onEnableCalled && !b._destroyed)
                {
                    b._onEnableCalled = false;
                    CallLife(b, "OnDisable");
                }
            }
            go._destroyed = true;
            foreach (Transform child in go._transform._children.ToArray())
            {
                DestroyGameObject(child._gameObject);
            }
            foreach (Component c in go._components.ToArray())
            {
                DestroyComponent(c);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c._destroyed)
            {
                return;
            }
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (b._onEnableCalled)
                {
                    b._onEnableCalled = false;
                    CallLife(b, "OnDisable");
                }
                b.StopAllCoroutines();
                c._destroyed = true;
                if (b._awoken)
                {
                    CallLife(b, "OnDestroy");
                }
            }
            c._destroyed = true;
        }

        // Calls OnApplicationQuit on every live behaviour (Application.Quit).
        internal static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (!b._destroyed)
                {
                    CallLife(b, "OnApplicationQuit");
                }
            }
        }

        private static void CallLife(MonoBehaviour b, string methodName)
        {
            MethodInfo m = FindLifeMethod(b.GetType(), methodName);
            if (m != null)
            {
                Call(b, m, null);
            }
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // An instance method of the type or its bases (up to MonoBehaviour), any visibility, by name,
        // with the given parameter count (0 or 1), or else the other count (messages, coroutines by name).
        internal static MethodInfo FindMethod(Type type, string methodName, int parameterCount)
        {
            return FindMethod(type, methodName, parameterCount, false);
        }

        // The life cycle: a method without parameters only.
        private static MethodInfo FindLifeMethod(Type type, string methodName)
        {
            return FindMethod(type, methodName, 0, true);
        }

        private static MethodInfo FindMethod(Type type, string methodName, int parameterCount, bool exact)
        {
            (Type, string, int, bool) key = (type, methodName, parameterCount, exact);
            MethodInfo found;
            if (_methods.TryGetValue(key, out found))
            {
                return found;
            }
            MethodInfo other = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == parameterCount)
                    {
                        found = m;
                        break;
                    }
                    if (count <= 1 && other == null && !exact)
                    {
                        other = m;
                    }
                }
            }
            found = found ?? other;
            _methods[key] = found;
            return found;
        }
    }
}
