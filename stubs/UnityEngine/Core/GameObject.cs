// Stand-in for Unity's UnityEngine.GameObject (not Unity's code): components, name, tag, layer, active
// flags and messages; the life cycle calls go through the stand-in's Engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps components in one list with the Transform first, and answers lookups, messages and
    /// searches by walking that list and the Transform's children.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        // A prefab (or an object being built by the stand-in) is kept out of the life cycle.
        internal bool _isPrefab;
        // A blank placeholder for a prefab that is not written: asked for a component it lacks, it gets one
        // (but a component no prefab holds: the game's code adds it itself when the object has none; nor the
        // parts that the code asks of any collider it meets, which only the map's boxes and the units' colliders hold).
        internal bool _blank;
        private static readonly HashSet<string> AddedByCodeOnly = new HashSet<string> { "CopiedGameSprite", "MapObjectTrigger", "UnitColliderComponent" };
        // The scene a root object belongs to (SceneManager's handle).
        internal int _sceneHandle;
        private string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            base.name = name;
            bool rect = false;
            if (components != null)
            {
                foreach (Type t in components)
                {
                    rect |= typeof(RectTransform).IsAssignableFrom(t);
                }
            }
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            Engine.Register(this);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (!typeof(Transform).IsAssignableFrom(t))
                    {
                        AddComponent(t);
                    }
                }
            }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any integer is stored here, whereas Unity logs an error and rejects a layer outside 0 to
        /// 31.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return _tag; }
            // Any non-empty string is accepted as a tag here, whereas Unity reports an error for a
            // tag that is not defined in the project.
            set { _tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag)
        {
            return _tag == tag;
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform t = _transform;
                while (true)
                {
                    GameObject go = t._gameObject;
                    if (!go._activeSelf || go._destroyed || go._isPrefab)
                    {
                        return false;
                    }
                    if (t._parent == null)
                    {
                        return true;
                    }
                    t = t._parent;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            Engine.Refresh(this);
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(_transform is RectTransform))
                {
                    _transform.ReplaceWith(new RectTransform());
                }
                return _transform;
            }
            // Only the first type of each RequireComponent is added here, whereas Unity adds all
            // three types the attribute can name.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component c = AddComponentRaw(componentType);
            Engine.Refresh(this, false);
            return c;
        }

        internal Component AddComponentRaw(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            _components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }
            // Unity's GetComponent returns null for a missing component and never adds one, but
            // here a blank object creates and returns it.
            if (_blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && (!typeof(Transform).IsAssignableFrom(type) || type == typeof(RectTransform))
                && !HoldsOtherKind(type) && !AddedByCodeOnly.Contains(type.Name))
            {
                // Filled before its life cycle starts (Awake), as a prefab's component is.
                bool wasPrefab = _isPrefab;
                _isPrefab = true;
                Component added = AddComponent(type);
                if (added is MonoBehaviour)
                {
                    Cloner.FillAskedComponent((MonoBehaviour)added);
                }
                if (added is Renderer)
                {
                    // A prefab's renderer comes with its material.
                    ((Renderer)added).sharedMaterial = new Material(Shader.Find("Standard"));
                }
                _isPrefab = wasPrefab;
                Engine.Refresh(this);
                return added;
            }
            return null;
        }

        // It holds a game behaviour of another kind of the same game base (an NPC unit asked for a player
        // unit): a prefab is one kind, so it takes none.
        private bool HoldsOtherKind(Type type)
        {
            for (Type t = type.BaseType; t != null && t.IsSubclassOf(typeof(MonoBehaviour)); t = t.BaseType)
            {
                if (t.Assembly != typeof(GameObject).Assembly && t.Assembly.GetName().Name != "Plugins" && _components.Exists(c => t.IsInstanceOfType(c) && !c._destroyed))
                {
                    return true;
                }
            }
            return false;
        }

        public T GetComponent<T>()
        {
            object c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)c;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            Collect(this, type, false, true, result);
            return result.ToArray();
        }

        public T[] GetComponents<T>()
        {
            return Cast<T>(GetComponents(typeof(T)));
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component[] all = GetComponentsInChildren(type, includeInactive);
            return all.Length > 0 ? all[0] : null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            object c = GetComponentInChildren(typeof(T), includeInactive);
            return c == null ? default(T) : (T)c;
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> result = new List<Component>();
            CollectChildren(this, type, includeInactive, result);
            return result.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        private static void Collect(GameObject go, Type type, bool includeInactive, bool self, List<Component> result)
        {
            if (!self && !includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go._components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    result.Add(c);
                }
            }
        }

        private static void CollectChildren(GameObject go, Type type, bool includeInactive, List<Component> result)
        {
            Collect(go, type, includeInactive, false, result);
            foreach (Transform child in go._transform._children.ToArray())
            {
                CollectChildren(child._gameObject, type, includeInactive, result);
            }
        }

        private static T[] Cast<T>(Component[] all)
        {
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
            {
                result[i] = (T)(object)all[i];
            }
            return result;
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(this, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        private static bool Broadcast(GameObject go, string methodName, object value)
        {
            bool received = Send(go, methodName, value);
            foreach (Transform child in go._transform._children.ToArray())
            {
                received |= Broadcast(child._gameObject, methodName, value);
            }
            return received;
        }

        // Calls methodName (no parameter or one) on each MonoBehaviour of an active GameObject.
        private static bool Send(GameObject go, string methodName, object value)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour) || c._destroyed)
                {
                    continue;
                }
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value == null ? 0 : 1);
                if (m == null)
                {
                    continue;
                }
                received = true;
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
                Engine.Call(c, m, args);
            }
            return received;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy || (rootOnly && go._transform._parent != null))
                {
                    continue;
                }
                if (parts.Length == 1)
                {
                    return go;
                }
                Transform t = go._transform.Find(parts[1]);
                if (t != null && t._gameObject.activeInHierarchy)
                {
                    return t._gameObject;
                }
            }
            return null;
        }
    }
}
