// Part of the engine stand-in (not Unity's code): what Unity does with serialized data, done by
// reflection. Instantiate copies a GameObject tree with new components of the same types and their
// serialized fields (references into the copied tree point to the copies); objects the stand-in
// creates from a class (scenes, prefabs) get blank ones for their null serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int BlankDepth = 8;
        // Elements of a serialized array or list of Components or GameObjects in a blank scene or prefab.
        private const int BlankElements = 10;
        private static readonly Dictionary<string, Type> _behaviourTypes = new Dictionary<string, Type>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original._destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if ((object)source == null)
            {
                Object copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                Component from = pair.Key as Component;
                if (from != null && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            clone._isPrefab = false;
            if (parent != null)
            {
                clone._transform.SetParent(parent, worldPositionStays && !position.HasValue);
            }
            if (position.HasValue)
            {
                clone._transform.position = position.Value;
                clone._transform.rotation = rotation.Value;
            }
            Engine.Refresh(clone);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go._isPrefab = true;
            go._activeSelf = source._activeSelf;
            go._blank = source._blank;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            Transform from = source._transform;
            if (from is RectTransform)
            {
                go._transform.ReplaceWith(new RectTransform());
                ((RectTransform)go._transform).CopyRect((RectTransform)from);
            }
            Transform to = go._transform;
            to._localPosition = from._localPosition;
            to._localRotation = from._localRotation;
            to._localScale = from._localScale;
            map[from] = to;
            foreach (Component c in source._components)
            {
                if (!(c is Transform) && !c._destroyed)
                {
                    map[c] = go.AddComponentRaw(c.GetType());
                }
            }
            foreach (Transform child in from._children)
            {
                GameObject copy = CopyTree(child._gameObject, map);
                copy._transform._parent = to;
                to._children.Add(copy._transform);
                copy._isPrefab = false;
            }
            return go;
        }

        private static bool IsGameType(Type t)
        {
            string assembly = t.Assembly.GetName().Name;
            return assembly != "UnityEngine" && assembly != "Plugins";
        }

        private static bool IsEngineType(Type t)
        {
            return t.Assembly.GetName().Name == "UnityEngine";
        }

        private static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        private static IEnumerable<FieldInfo> OwnFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        // Values, strings, object references, arrays and lists: what a stand-in component (engine or
        // plug-in) copies; its other objects (caches, dictionaries) are its own in the copy.
        private static bool IsCopiedState(Type t)
        {
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
                || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        // Game scripts: their serialized fields, as Unity copies them. Stand-in components (engine and
        // plug-ins): all their state (see IsCopiedState).
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Behaviour b = from as Behaviour;
            if (b != null)
            {
                ((Behaviour)to)._enabled = b._enabled;
            }
            foreach (FieldInfo f in OwnFields(from.GetType()))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsStatic)
                {
                    continue;
                }
                bool game = IsGameType(f.DeclaringType);
                if ((game && !IsSerialized(f)) || (!game && !IsCopiedState(f.FieldType)))
                {
                    continue;
                }
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        internal static Type FindBehaviourType(string name)
        {
            Type found;
            if (_behaviourTypes.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(MonoBehaviour).IsAssignableFrom(t))
                    {
                        found = t;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            if (found != null)
            {
                _behaviourTypes[name] = found;
            }
            return found;
        }

        // For a behaviour on an object the stand-in builds (kept out of the life cycle until built):
        // null serialized Component/GameObject fields get a blank child named after the field, other
        // UnityEngine.Object fields a blank named object; strings are empty; arrays and lists of Components
        // or GameObjects hold BlankElements blank elements (named after the field and the index) as a
        // scene would hold its elements (SceneFile: their counts, the values, children, hidden and null fields a
        // scene or prefab holds where the code relies on them), arrays and lists of other types are empty. Blank game and plug-in behaviours are filled the same way, a few levels deep;
        // a blank GameObject field is a placeholder prefab (GameObject._blank).
        internal static void FillBlankFields(MonoBehaviour behaviour)
        {
            Fill(behaviour, new List<MonoBehaviour>(), 0, 0);
        }

        // A component a blank object takes when a script asks for it: its fields of a type the object or an
        // ancestor already holds point at that holder (a unit's trailer asking for its unit, say).
        internal static void FillAskedComponent(MonoBehaviour behaviour)
        {
            List<MonoBehaviour> holders = new List<MonoBehaviour>();
            for (Transform t = behaviour.transform; t != null; t = t._parent)
            {
                holders.AddRange(t.gameObject.GetComponents<MonoBehaviour>());
            }
            holders.Remove(behaviour);
            Fill(behaviour, holders, 0, 0);
        }

        // index: the behaviour's place in the array or list that holds it (SceneFile.Values).
        private static void Fill(MonoBehaviour behaviour, List<MonoBehaviour> path, int depth, int index)
        {
            Type type = behaviour.GetType();
            path.Add(behaviour);
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                SceneFile.AddComponent(t.Name, behaviour.gameObject);
            }
            foreach (FieldInfo f in OwnFields(type))
            {
                string key = f.DeclaringType.Name + "." + f.Name;
                Func<int, object> value;
                if (SceneFile.Values.TryGetValue(key, out value) && !f.IsInitOnly)
                {
                    f.SetValue(behaviour, value(index));
                }
                // A [HideInInspector] field is set by the code at run time: a scene holds none.
                if (IsEngineType(f.DeclaringType) || !IsSerialized(f) || f.IsInitOnly || f.GetValue(behaviour) != null
                    || f.IsDefined(typeof(HideInInspector), true) || SceneFile.Null.Contains(key))
                {
                    continue;
                }
                Type ft = f.FieldType;
                if (ft == typeof(string))
                {
                    f.SetValue(behaviour, "");
                }
                else if (ft.IsArray && ft.GetArrayRank() == 1)
                {
                    Type et = ft.GetElementType();
                    Array array = Array.CreateInstance(et, IsBlankable(et) ? Elements(key) : 0);
                    for (int i = 0; i < array.Length; ++i)
                    {
                        array.SetValue(MakeBlank(behaviour, f.Name + i, et, path, depth, key, i), i);
                    }
                    f.SetValue(behaviour, array);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(ft);
                    Type et = ft.GetGenericArguments()[0];
                    for (int i = 0; IsBlankable(et) && i < Elements(key); ++i)
                    {
                        list.Add(MakeBlank(behaviour, f.Name + i, et, path, depth, key, i));
                    }
                    f.SetValue(behaviour, list);
                }
                else if (path.Exists(b => ft.IsInstanceOfType(b)))
                {
                    // A field of a type that holds it (a panel's scene, say) points at that holder.
                    f.SetValue(behaviour, path.FindLast(b => ft.IsInstanceOfType(b)));
                }
                else if (ft.Name.StartsWith("Scene_"))
                {
                    // A scene behaviour comes only with its scene (SceneManager.LoadScene), never as a blank.
                    continue;
                }
                else if (IsWorldSprite(behaviour.GetType(), path) && IsNamed(ft, "UIWidget"))
                {
                    // A unit's sprite draws with its SpriteRenderer, not with an NGUI widget.
                    continue;
                }
                else if (IsBlankable(ft))
                {
                    f.SetValue(behaviour, MakeBlank(behaviour, f.Name, ft, path, depth, key, 0));
                }
                else if (typeof(Object).IsAssignableFrom(ft) && !typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract
                    && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    Object blank = (Object)Activator.CreateInstance(ft, true);
                    blank.name = f.Name;
                    f.SetValue(behaviour, blank);
                }
            }
            path.Remove(behaviour);
        }

        private static int Elements(string key)
        {
            int count;
            return SceneFile.Elements.TryGetValue(key, out count) ? count : BlankElements;
        }

        private static bool IsPopupPanel(Type ft)
        {
            return IsNamed(ft, "PopupPanel");
        }

        // The type or one of its bases has that name.
        private static bool IsNamed(Type ft, string name)
        {
            for (Type t = ft; t != null; t = t.BaseType)
            {
                if (t.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        // The game's sprite player (GameSprite) as a part of a world unit (the game's UnitBase: units, shot
        // skills): a prefab holds it on its own object drawn by a SpriteRenderer (the GameSprite adds it), no NGUI widget.
        private static bool IsWorldSprite(Type ft, List<MonoBehaviour> path)
        {
            return ft.Name == "GameSprite" && path.Exists(b => IsNamed(b.GetType(), "UnitBase"));
        }

        private static bool IsBlankable(Type ft)
        {
            return ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.Name.StartsWith("Scene_"));
        }

        // A blank child named after the field: a placeholder prefab for a GameObject, else a new
        // component of the field's type, filled in turn. Either takes the components asked of it.
        // key: the field's (SceneFile); index: the element's place in its array or list.
        private static object MakeBlank(MonoBehaviour behaviour, string name, Type ft, List<MonoBehaviour> path, int depth, string key, int index)
        {
            if (SceneFile.OnHolder.Contains(key))
            {
                return Filled(behaviour.gameObject.AddComponent(ft), ft, path, depth, index);
            }
            Component other = Other(behaviour, SceneFile.Beside, key);
            if (other != null)
            {
                return Filled(other.gameObject.AddComponent(ft), ft, path, depth, index);
            }
            if (SceneFile.Above.Contains(key))
            {
                GameObject above = new GameObject(name);
                above._isPrefab = true;
                above._transform.SetParent(behaviour.transform.parent, false);
                behaviour.transform.SetParent(above._transform, false);
                above._isPrefab = false;
                above._blank = true;
                return above._transform;
            }
            GameObject child = new GameObject(name);
            child._isPrefab = true;
            Component under = Other(behaviour, SceneFile.Under, key);
            child._transform.SetParent(under != null ? under.transform : behaviour.transform, false);
            child._isPrefab = false;
            child._blank = !IsWorldSprite(ft, path);
            SceneFile.AddChildren(key, child);
            if (ft == typeof(GameObject))
            {
                return child;
            }
            if (IsPopupPanel(ft) || SceneFile.Hidden.Contains(key))
            {
                // A scene holds its popup panels (the game's PopupPanel) closed until the code opens them, and
                // the objects SceneFile names hidden.
                child.SetActive(false);
            }
            Component c = Filled(child.AddComponent(ft), ft, path, depth, index);
            SceneFile.AddComponent(key, child);
            return c;
        }

        // The blank of the holder's other field that the table names for that key (SceneFile.Beside, Under), or null.
        private static Component Other(MonoBehaviour behaviour, Dictionary<string, string> table, string key)
        {
            string field;
            return table.TryGetValue(key, out field) ? behaviour.GetType().GetField(field, BindingFlags.Instance
                | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(behaviour) as Component : null;
        }

        private static Component Filled(Component c, Type ft, List<MonoBehaviour> path, int depth, int index)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !IsEngineType(ft) && depth < BlankDepth)
            {
                Fill(mb, path, depth + 1, index);
            }
            return c;
        }
    }
}
