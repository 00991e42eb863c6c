// Stand-in for the Unity engine (UnityEngine): Object (destroyed-is-null, Destroy, Instantiate), Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        internal readonly int _id = Interlocked.Increment(ref _nextId);
        internal string _name = "";
        internal bool _destroyed;

        // A component's name is its GameObject's name, as in Unity.
        public string name
        {
            get => this is Component c && (object)c._go != null ? c._go._name : _name;
            set
            {
                if (this is Component c && (object)c._go != null) c._go._name = value ?? "";
                else _name = value ?? "";
            }
        }

        internal static bool Alive(Object o) => (object)o != null && !o._destroyed;

        public static implicit operator bool(Object exists) => Alive(exists);

        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);
        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);

        static bool CompareBaseObjects(Object x, Object y)
        {
            bool xNull = (object)x == null, yNull = (object)y == null;
            if (xNull && yNull) return true;
            if (yNull) return !Alive(x);
            if (xNull) return !Alive(y);
            return ReferenceEquals(x, y);
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if ((object)o == null && other != null) return false;
            return CompareBaseObjects(this, o);
        }

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Destroy: the object (a GameObject with its children, or a single component) counts as destroyed at once
        // (it compares equal to null) and leaves the scene at the end of the frame.
        public static void Destroy(Object obj)
        {
            if ((object)obj == null || obj._destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    EngineHost.DestroyTree(go);
                    break;
                case Transform _:
                    Debug.LogError("Can't destroy Transform component. Destroy the GameObject instead.");
                    break;
                case Component c:
                    EngineHost.DestroyComponent(c);
                    break;
                default:
                    // Unity keeps a destroyed object until the end of the frame, so until then it
                    // still compares unequal to null; here a non-component object counts as
                    // destroyed at once.
                    obj._destroyed = true;
                    break;
            }
        }

        // Instantiate: a GameObject is cloned with its children and components; a component is cloned with its
        // GameObject and the clone's component is returned. References inside the source tree point at the clone's parts.
        public static T Instantiate<T>(T original) where T : Object
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            switch ((Object)original)
            {
                case GameObject go:
                    return (T)(Object)Cloner.Clone(go, out _);
                case Component c when (object)c._go != null:
                    Cloner.Clone(c._go, out var map);
                    return (T)map[c];
                default:
                    // MemberwiseClone copies every field, including _id and the name, and shares
                    // reference fields; Unity gives the copy a new instance ID, appends "(Clone)"
                    // to its name and copies serialized data into new instances.
                    var copy = (Object)original.MemberwiseClone();
                    return (T)copy;
            }
        }
    }

    public class Component : Object
    {
        internal GameObject _go;
        // Lifecycle state kept by the frame loop (used for MonoBehaviours).
        internal bool _awoken, _started, _live;

        public GameObject gameObject => _go;
        public Transform transform => (object)_go == null ? null : _go.transform;

        public string tag
        {
            get => _go.tag;
            set => _go.tag = value;
        }

        public T GetComponent<T>() => _go.GetComponent<T>();
        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) EngineHost.RefreshComponent(mb);
            }
        }

        public bool isActiveAndEnabled => _enabled && !_destroyed && (object)_go != null && _go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    // Deep copy of a GameObject tree for Object.Instantiate.
    static class Cloner
    {
        internal static GameObject Clone(GameObject source, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(source, null, map, pairs);
            root._name = source._name + "(Clone)";
            root._transform._lp = source._transform.position;
            root._transform._lr = source._transform.rotation;

            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);

            EngineHost.Refresh(root);
            return root;
        }

        static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src._name) { tag = src.tag };
            go._activeSelf = src._activeSelf;
            if (src._transform is RectTransform) go.SwapToRectTransform();
            Transform t = go._transform, st = src._transform;
            t._lp = st._lp;
            t._lr = st._lr;
            t._ls = st._ls;
            if ((object)parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            map[src] = go;
            map[st] = t;
            pairs.Add(new KeyValuePair<Component, Component>(st, t));

            foreach (var c in src._components)
            {
                if (c._destroyed || c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._go = go;
                go._components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in st._children)
                if (!child._destroyed) CloneObject(child._go, t, map, pairs);
            return go;
        }

        // Every instance field declared below Component/Behaviour/MonoBehaviour/Transform, private ones included.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst)._enabled = sb._enabled;
            // Unity copies only serialized fields (public or [SerializeField]) and leaves the
            // others at their initial values; this copies every field, so private run-time state
            // is carried over.
            for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(dst, MapValue(f.GetValue(src), map));
                }
            }
        }

        static bool IsEngineBase(Type t) =>
            t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Transform) || t == typeof(Object);

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case UnityEventBase e:
                    // Listeners added at run time are not copied by Unity's Instantiate: the clone gets its own empty event.
                    return Activator.CreateInstance(e.GetType(), true);
                case Array array:
                    // Elements that are plain class instances stay shared between source and
                    // clone, here and in lists below; Unity copies elements of [Serializable]
                    // classes into new instances.
                    var arrayCopy = (Array)array.Clone();
                    if (!array.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < arrayCopy.Length; i++)
                            if (arrayCopy.GetValue(i) is Object ao) arrayCopy.SetValue(MapValue(ao, map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) listCopy.Add(item is Object lo ? MapValue(lo, map) : item);
                    return listCopy;
                default:
                    return value;
            }
        }
    }
}
