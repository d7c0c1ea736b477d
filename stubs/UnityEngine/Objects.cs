// Stand-in of the Unity engine (not Unity): the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform) with Unity's null rule; the lifecycle itself lives in Host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type _type) { m_Type0 = _type; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public class Object
    {
        internal bool destroyed;
        string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object _obj) { Host.ScheduleDestroy(_obj); }
        /// <summary>
        /// This stub does nothing here, whereas Unity keeps the object alive when a new scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object _obj) { }
        public static Object Instantiate(Object _original) { return Host.Instantiate(_original); }
        public static T Instantiate<T>(T _original) where T : Object { return (T)Host.Instantiate(_original); }
        public static Object FindObjectOfType(Type _type)
        {
            Object[] all = FindObjectsOfType(_type);
            return all.Length > 0 ? all[0] : null;
        }
        public static Object[] FindObjectsOfType(Type _type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Host.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (_type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (_type.IsInstanceOfType(c)) found.Add(c);
            }
            Array result = Array.CreateInstance(_type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool isAsset;
        public int layer;
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string _name)
        {
            name = _name;
            transform = new Transform();
            transform.m_go = this;
            components.Add(transform);
            Host.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.m_parent)
                    if (!t.m_go.m_activeSelf || t.m_go.destroyed) return false;
                return true;
            }
        }
        public void SetActive(bool _value) { Host.SetActive(this, _value); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type _type) { return Host.AddComponent(this, _type); }

        public Component GetComponent(Type _type)
        {
            foreach (Component c in components)
                if (_type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T && !c.destroyed) list.Add((T)c);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool _includeInactive) where T : Component
        {
            List<T> list = new List<T>();
            CollectInChildren(this, typeof(T), _includeInactive, list);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        public Component GetComponentInChildren(Type _type)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(this, _type, false, list);
            return list.Count > 0 ? list[0] : null;
        }
        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

        static void CollectInChildren<T>(GameObject _go, Type _type, bool _inactive, List<T> _list)
        {
            if (!_inactive && !_go.activeInHierarchy) return;
            foreach (Component c in _go.components)
                if (_type.IsInstanceOfType(c) && !c.destroyed) _list.Add((T)(object)c);
            foreach (Transform child in _go.transform.children.ToArray())
                CollectInChildren(child.m_go, _type, _inactive, _list);
        }

        public void SendMessage(string _method) { Host.SendMessage(this, _method, null, false, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string _method, object _value) { Host.SendMessage(this, _method, _value, true, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string _method, SendMessageOptions _options) { Host.SendMessage(this, _method, null, false, _options, false); }
        public void SendMessage(string _method, object _value, SendMessageOptions _options) { Host.SendMessage(this, _method, _value, true, _options, false); }
        public void BroadcastMessage(string _method, SendMessageOptions _options) { Host.SendMessage(this, _method, null, false, _options, true); }

        /// <summary>
        /// This stub compares the whole name literally, whereas Unity reads a name containing '/'
        /// as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string _name)
        {
            foreach (GameObject go in Host.LiveObjects())
                if (go.name == _name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        internal bool awakened, started, enabledCalled;

        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go.transform; } }
        public override string name { get { return m_go.name; } set { m_go.name = value; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        public Component GetComponent(Type _type) { return m_go.GetComponent(_type); }
        public T GetComponent<T>() where T : Component { return m_go.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return m_go.GetComponents<T>(); }
        public Component GetComponentInChildren(Type _type) { return m_go.GetComponentInChildren(_type); }
        public T GetComponentInChildren<T>() where T : Component { return m_go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool _includeInactive) where T : Component { return m_go.GetComponentsInChildren<T>(_includeInactive); }
        public void SendMessage(string _method, object _value, SendMessageOptions _options) { m_go.SendMessage(_method, _value, _options); }
        public void SendMessage(string _method, SendMessageOptions _options) { m_go.SendMessage(_method, _options); }
        public void BroadcastMessage(string _method, SendMessageOptions _options) { m_go.BroadcastMessage(_method, _options); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { Host.SetEnabled(this, value); } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator _routine) { return Host.StartCoroutine(this, _routine); }
        public static void print(object _message) { Debug.Log(_message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 lossyScale { get { return (object)m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return (object)m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return (object)m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 _p) { return position + rotation * Vector3.Scale(lossyScale, _p); }
        public Vector3 InverseTransformPoint(Vector3 _p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (_p - position), s = lossyScale;
            return new Vector3(s.x == 0 ? l.x : l.x / s.x, s.y == 0 ? l.y : l.y / s.y, s.z == 0 ? l.z : l.z / s.z);
        }

        // Setting the parent keeps the world position and rotation, as in Unity.
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                if ((object)m_parent != null) m_parent.children.Remove(this);
                m_parent = value;
                if ((object)value != null) value.children.Add(this);
                position = pos;
                rotation = rot;
            }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int _index) { return children[_index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void Translate(Vector3 _delta) { position += rotation * _delta; }
        public void LookAt(Transform _target) { LookAt(_target.position); }
        public void LookAt(Vector3 _point)
        {
            Vector3 dir = _point - position;
            if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }
    }
}
