// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform and the inspector attributes. Not Unity's
// code; Engine.cs runs their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string _name;

        public virtual string name { get => _name; set => _name = value; }

        /// <summary>
        /// As in Unity, a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;

        public int layer;
        public Transform transform { get; }

        /// <summary>
        /// The object is in the scene at once; a RectTransform among the types replaces its Transform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.go = this;
            this.components.Add(transform);
            Engine.Objects.Add(this);
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                Add(t);
            }
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        internal Component Add(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour mb)
            {
                Engine.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.TryGetComponent(out T c))
                    return c;
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            if (TryGetComponent(out T c))
                return c;
            foreach (Transform child in transform)
            {
                c = child.gameObject.GetComponentInChildren<T>();
                if (c != null)
                    return c;
            }
            return default;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        /// <summary>
        /// For a MonoBehaviour that has woken on an active object, a change sends OnEnable or OnDisable.
        /// </summary>
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy)
                {
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    /// <summary>
    /// Position and rotation relative to the parent; no scale.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform _parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }

        public Vector3 position
        {
            get => _parent is null ? _localPosition : _parent.position + _parent.rotation * _localPosition;
            set => _localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent is null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles
        {
            get => _localRotation.eulerAngles;
            set => _localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent => _parent;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Keeps the world position and rotation.
        /// </summary>
        public void SetParent(Transform parent)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            position = pos;
            rotation = rot;
            Engine.ActiveChanged(gameObject, was);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform { }
}
