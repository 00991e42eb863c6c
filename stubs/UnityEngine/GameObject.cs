// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, lookups), Transform and RectTransform.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _asset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            _name = name ?? "";
            _transform = new Transform { _go = this };
            _components.Add(_transform);
            EngineHost.Register(this);
        }

        /// <summary>
        /// Any string can be assigned as a tag in this stub, unlike Unity, which throws when the
        /// tag is not in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject => this;
        public Transform transform => _transform;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; (object)t != null; t = t._parent)
                    if (!t._go._activeSelf || t._go._destroyed) return false;
                return true;
            }
        }

        // Part of an asset (EngineHost.MarkAsAsset on it or on a parent).
        internal bool InAsset
        {
            get
            {
                for (Transform t = _transform; (object)t != null; t = t._parent)
                    if (t._go._asset) return true;
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // As Unity: Awake and OnEnable run at once when the GameObject is active.
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return _transform;
            if (componentType == typeof(RectTransform)) return SwapToRectTransform();
            // UI components require a RectTransform, as in Unity.
            if (typeof(Graphic).IsAssignableFrom(componentType) || typeof(Selectable).IsAssignableFrom(componentType) ||
                typeof(LayoutGroup).IsAssignableFrom(componentType))
                SwapToRectTransform();
            var c = (Component)Activator.CreateInstance(componentType, true);
            c._go = this;
            _components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.RefreshComponent(mb);
            return c;
        }

        // Replaces the plain Transform by a RectTransform, keeping place, parent and children.
        internal RectTransform SwapToRectTransform()
        {
            if (_transform is RectTransform existing) return existing;
            Transform old = _transform;
            var rt = new RectTransform { _go = this, _lp = old._lp, _lr = old._lr, _ls = old._ls, _parent = old._parent };
            rt._children.AddRange(old._children);
            foreach (var child in rt._children) child._parent = rt;
            if ((object)old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            _components[_components.IndexOf(old)] = rt;
            _transform = rt;
            old._children.Clear();
            old._parent = null;
            old._destroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components)
                if (!c._destroyed && c is T t) return t;
            return default;
        }

        // Self first, then children depth-first. Inactive objects are skipped, except when the
        // receiver itself is inactive: the scripts look up parts of views that are still hidden.
        public T GetComponentInChildren<T>()
        {
            return FindInChildren<T>(!activeInHierarchy);
        }

        T FindInChildren<T>(bool includeInactive)
        {
            if (_destroyed || (!includeInactive && !activeInHierarchy)) return default;
            foreach (var c in _components)
                if (!c._destroyed && c is T t) return t;
            foreach (var child in _transform._children)
            {
                if (child._destroyed) continue;
                T found = child._go.FindInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var result = new List<T>();
            CollectInChildren(result);
            return result.ToArray();
        }

        void CollectInChildren<T>(List<T> result)
        {
            if (_destroyed || !activeInHierarchy) return;
            foreach (var c in _components)
                if (!c._destroyed && c is T t) result.Add(t);
            foreach (var child in _transform._children)
                if (!child._destroyed) child._go.CollectInChildren(result);
        }

        // Self first, then the parents; inactive objects are skipped (as Unity's default).
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; (object)t != null; t = t._parent)
            {
                GameObject go = t._go;
                if (go._destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go._components)
                    if (!c._destroyed && c is T found) return found;
            }
            return default;
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _lp;
        internal Quaternion _lr = Quaternion.identity;
        internal Vector3 _ls = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition
        {
            get => _lp;
            set => _lp = value;
        }

        public Quaternion localRotation
        {
            get => _lr;
            set => _lr = value.Normalized;
        }

        public Vector3 localScale
        {
            get => _ls;
            set => _ls = value;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Vector3 position
        {
            get => (object)_parent == null ? _lp : _parent.TransformPoint(_lp);
            set => _lp = (object)_parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => (object)_parent == null ? _lr : Quaternion.Mul(_parent.rotation, _lr).Normalized;
            set => _lr = ((object)_parent == null ? value : Quaternion.Mul(Quaternion.Inverse(_parent.rotation), value.Normalized)).Normalized;
        }

        internal Vector3 lossyScale => (object)_parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls);

        internal Vector3 TransformPoint(Vector3 local) =>
            Vector3.Add(position, Quaternion.Rotate(rotation, Vector3.Scale(lossyScale, local)));

        internal Vector3 InverseTransformPoint(Vector3 world) =>
            Vector3.Divide(Quaternion.Rotate(Quaternion.Inverse(rotation), world - position), lossyScale);

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (!parent) parent = null;
            if ((object)parent == _parent) return;
            for (Transform t = parent; (object)t != null; t = t._parent)
                if ((object)t == this)
                {
                    Debug.LogError("SetParent: a transform can't be parented to itself or its children.");
                    return;
                }

            Vector3 worldPos = position, worldScale = lossyScale;
            Quaternion worldRot = rotation;
            if ((object)_parent != null) _parent._children.Remove(this);
            _parent = parent;
            if ((object)parent != null) parent._children.Add(this);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                _ls = (object)parent == null ? worldScale : Vector3.Divide(worldScale, parent.lossyScale);
            }
            EngineHost.Refresh(_go);
        }

        public Vector3 TransformDirection(Vector3 direction) => Quaternion.Rotate(rotation, direction);

        // True for the transform itself and for any transform below the given one.
        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; (object)t != null; t = t._parent)
                if (t == parent) return true;
            return false;
        }

        // Relative to the transform's own axes (Unity's default Space.Self).
        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRotation = Quaternion.Mul(_lr, Quaternion.Euler(xAngle, yAngle, zAngle));

        public void Translate(float x, float y, float z) =>
            position = Vector3.Add(position, TransformDirection(new Vector3(x, y, z)));
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 _sizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }

        // Anchors are not modelled: the anchored position is the local position in the parent's plane.
        public Vector2 anchoredPosition
        {
            get => new Vector2(_lp.x, _lp.y);
            set => _lp = new Vector3(value.x, value.y, _lp.z);
        }
    }
}
