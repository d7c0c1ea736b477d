// Stand-in of the Unity engine (not Unity): what Unity's player does for the scripts - scene load, lifecycle,
// player loop, coroutines, messages, Instantiate. The static methods of Host are stand-in-only calls for the
// example player and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float _seconds) { seconds = _seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool done;
    }

    public static class Host
    {
        public sealed class Draw
        {
            public string kind, text, texture;
            public Rect rect;
            public Color color;
            public override string ToString()
            {
                return kind + " " + rect.ToString() + (texture != null ? " tex=" + texture : "") + (text != null ? " \"" + text.Replace("\n", "\\n") + "\"" : "");
            }
        }

        public const float FrameTime = 1f / 30f;
        public static List<Draw> Drawn = new List<Draw>();
        public static List<string> OpenedUrls = new List<string>();
        public static List<string> Sounds = new List<string>();
        public static List<string> Log = new List<string>();
        public static List<Exception> Exceptions = new List<Exception>();

        static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Object> toDestroy = new List<Object>();
        static List<string[]> messages = new List<string[]>();
        static int loading;
        static List<GameObject> loaded;
        static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static Touch[] pendingTouches = new Touch[0];
        internal static List<Draw> drawing = new List<Draw>();

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            foreach (FieldInfo f in typeof(FingerGestures).GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            objects.Clear(); coroutines.Clear(); toDestroy.Clear(); messages.Clear();
            Drawn.Clear(); OpenedUrls.Clear(); Sounds.Clear(); Log.Clear(); Exceptions.Clear();
            loading = 0;
            Time.time = Time.realtimeSinceStartup = 0;
            Time.frameCount = 0;
            Input.touches = pendingTouches = new Touch[0];
            Input.pressedAt.Clear();
            Random.rng = new System.Random(0);
            PlayerPrefs.prefs = null;
            Resources.cache.Clear();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            QualitySettings.level = 0;
            com.brinoza.tools.ItemStore.Reset();
            com.brinoza.tools.AndroidNotification.Scheduled.Clear();
            com.brinoza.adjustio.AdjustIoHandler.Events.Clear();
            com.brinoza.flurry.FlurryHandler.Events.Clear();
        }

        public static void SetScreen(int _width, int _height) { Screen.width = _width; Screen.height = _height; }
        public static void SetReachability(NetworkReachability _reachability) { Application.internetReachability = _reachability; }
        public static void SetPersistentDataPath(string _dir)
        {
            System.IO.Directory.CreateDirectory(_dir);
            Application.persistentDataPath = _dir;
            PlayerPrefs.prefs = null;
        }
        public static void SetTouches(params Touch[] _touches) { pendingTouches = _touches; }
        public static void SendMessageNextFrame(string _object, string _method, string _arg) { messages.Add(new[] { _object, _method, _arg }); }

        // ---- world ----
        internal static void Register(GameObject _go)
        {
            objects.Add(_go);
            if (loaded != null) loaded.Add(_go);
        }

        internal static List<GameObject> LiveObjects()
        {
            List<GameObject> live = new List<GameObject>();
            foreach (GameObject go in objects)
                if (!go.destroyed && !IsAsset(go)) live.Add(go);
            return live;
        }

        static bool IsAsset(GameObject _go)
        {
            for (Transform t = _go.transform; (object)t != null; t = t.m_parent)
                if (t.m_go.isAsset) return true;
            return false;
        }

        static bool IsLive(GameObject _go) { return loading == 0 && !_go.destroyed && !IsAsset(_go); }

        public static void LoadScene(Action _build)
        {
            loaded = new List<GameObject>();
            loading++;
            try { _build(); }
            finally { loading--; }
            List<GameObject> created = loaded;
            loaded = null;
            foreach (GameObject go in created)
                if (IsLive(go) && go.activeInHierarchy) Activate(go, false);
        }

        public static void Prefab(GameObject _root) { _root.isAsset = true; }

        // ---- lifecycle ----
        internal static Component AddComponent(GameObject _go, Type _type)
        {
            // Only the first type of each RequireComponent is added here, while Unity also adds
            // the second and third.
            foreach (RequireComponent req in _type.GetCustomAttributes(typeof(RequireComponent), true))
                if (_go.GetComponent(req.m_Type0) == null) AddComponent(_go, req.m_Type0);
            Component c = (Component)Activator.CreateInstance(_type, true);
            c.m_go = _go;
            _go.components.Add(c);
            ApplyDefaults(c, 0);
            if (IsLive(_go) && _go.activeInHierarchy) ActivateComponent(c);
            return c;
        }

        static void ActivateComponent(Component _c)
        {
            MonoBehaviour b = _c as MonoBehaviour;
            if ((object)b == null || b.destroyed) return;
            if (!b.awakened)
            {
                b.awakened = true;
                Call(b, "Awake");
            }
            if (b.m_enabled && !b.enabledCalled && !b.destroyed && b.m_go.activeInHierarchy)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Activate(GameObject _go, bool _recursive)
        {
            foreach (Component c in _go.components.ToArray())
            {
                if (!_go.activeInHierarchy) return;
                ActivateComponent(c);
            }
            if (!_recursive) return;
            foreach (Transform child in _go.transform.children.ToArray())
                if (child.m_go.m_activeSelf && _go.activeInHierarchy) Activate(child.m_go, true);
        }

        static void Deactivate(GameObject _go)
        {
            foreach (Component c in _go.components.ToArray())
                Disable(c);
            foreach (Transform child in _go.transform.children.ToArray())
                Deactivate(child.m_go);
        }

        static void Disable(Component _c)
        {
            if (!_c.enabledCalled) return;
            _c.enabledCalled = false;
            Call(_c, "OnDisable");
        }

        internal static void SetActive(GameObject _go, bool _value)
        {
            if (_go.m_activeSelf == _value) return;
            bool was = _go.activeInHierarchy;
            _go.m_activeSelf = _value;
            if (!IsLive(_go)) return;
            bool now = _go.activeInHierarchy;
            if (!was && now) Activate(_go, true);
            else if (was && !now) Deactivate(_go);
        }

        internal static void SetEnabled(Behaviour _b, bool _value)
        {
            if (_b.m_enabled == _value) return;
            _b.m_enabled = _value;
            if (!(_b is MonoBehaviour) || (object)_b.m_go == null || !IsLive(_b.m_go)) return;
            if (_value && _b.awakened && !_b.enabledCalled && _b.m_go.activeInHierarchy)
            {
                _b.enabledCalled = true;
                Call(_b, "OnEnable");
            }
            else if (!_value) Disable(_b);
        }

        internal static void ScheduleDestroy(Object _obj)
        {
            if ((object)_obj != null && !toDestroy.Contains(_obj)) toDestroy.Add(_obj);
        }

        static void DestroyNow(Object _obj)
        {
            if (_obj.destroyed) return;
            GameObject go = _obj as GameObject;
            if ((object)go == null)
            {
                Component c = (Component)_obj;
                Disable(c);
                if (c.awakened) Call(c, "OnDestroy");
                c.destroyed = true;
                c.m_go.components.Remove(c);
                return;
            }
            if (go.activeInHierarchy) Deactivate(go);
            DestroyTree(go);
            Transform p = go.transform.m_parent;
            if ((object)p != null) p.children.Remove(go.transform);
        }

        static void DestroyTree(GameObject _go)
        {
            foreach (Component c in _go.components.ToArray())
                if (c.awakened) Call(c, "OnDestroy");
            foreach (Transform child in _go.transform.children.ToArray())
                DestroyTree(child.m_go);
            foreach (Component c in _go.components) c.destroyed = true;
            _go.destroyed = true;
            objects.Remove(_go);
        }

        // ---- serialized fields ----
        static IEnumerable<FieldInfo> SerializedFields(Type _type)
        {
            for (Type t = _type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        yield return f;
        }

        static bool IsOwnSerializable(Type _t)
        {
            return _t.IsClass && !_t.IsAbstract && !typeof(Object).IsAssignableFrom(_t) && _t.IsDefined(typeof(SerializableAttribute), false)
                && (_t.Assembly == typeof(Host).Assembly || _t.Assembly.GetName().Name == "Assembly-CSharp") && _t.GetConstructor(Type.EmptyTypes) != null;
        }

        // Null serialized fields become what Unity's serializer gives them: "", empty array or list, a new instance.
        static void ApplyDefaults(object _obj, int _depth)
        {
            // Objects nested more than four levels below the component keep null fields here,
            // while Unity's serializer fills them down to ten levels.
            if (_depth > 4 || _obj.GetType().Assembly == typeof(Host).Assembly && _obj is Object) return;
            foreach (FieldInfo f in SerializedFields(_obj.GetType()))
            {
                if (f.GetValue(_obj) != null) continue;
                Type t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (IsOwnSerializable(t)) { v = Activator.CreateInstance(t); ApplyDefaults(v, _depth + 1); }
                if (v != null) f.SetValue(_obj, v);
            }
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object _original)
        {
            // Only GameObjects and Components can be cloned here, because any other Object fails
            // this cast; Unity also clones other objects such as materials.
            GameObject root = _original as GameObject ?? ((Component)_original).m_go;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            loading++;
            GameObject clone;
            try { clone = CloneTree(root, null, map); }
            finally { loading--; }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            clone.name = root.name + "(Clone)";
            clone.transform.localPosition = root.transform.position;
            clone.transform.localRotation = root.transform.rotation;
            if (IsLive(clone) && clone.activeInHierarchy) Activate(clone, true);
            return map[_original];
        }

        static GameObject CloneTree(GameObject _go, Transform _parent, Dictionary<Object, Object> _map)
        {
            GameObject c = new GameObject(_go.name);
            c.layer = _go.layer;
            c.m_activeSelf = _go.m_activeSelf;
            _map[_go] = c;
            _map[_go.transform] = c.transform;
            c.transform.localPosition = _go.transform.localPosition;
            c.transform.localRotation = _go.transform.localRotation;
            c.transform.localScale = _go.transform.localScale;
            if ((object)_parent != null)
            {
                c.transform.m_parent = _parent;
                _parent.children.Add(c.transform);
            }
            foreach (Component comp in _go.components)
            {
                if (comp is Transform) continue;
                Component n = (Component)Activator.CreateInstance(comp.GetType(), true);
                n.m_go = c;
                c.components.Add(n);
                _map[comp] = n;
            }
            foreach (Transform child in _go.transform.children)
                CloneTree(child.m_go, c.transform, _map);
            return c;
        }

        static void CopyFields(Object _from, Object _to, Dictionary<Object, Object> _map)
        {
            Behaviour b = _from as Behaviour;
            if ((object)b != null) ((Behaviour)_to).m_enabled = b.m_enabled;
            IEnumerable<FieldInfo> fields = _from is MonoBehaviour ? SerializedFields(_from.GetType()) : EngineFields(_from.GetType());
            foreach (FieldInfo f in fields)
                f.SetValue(_to, Remap(f.GetValue(_from), _map));
        }

        static IEnumerable<FieldInfo> EngineFields(Type _type)
        {
            for (Type t = _type; t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static object Remap(object _value, Dictionary<Object, Object> _map)
        {
            Object o = _value as Object;
            Object mapped;
            if ((object)o != null) return _map.TryGetValue(o, out mapped) ? mapped : o;
            Array a = _value as Array;
            if (a != null && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                Array n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Remap(a.GetValue(i), _map), i);
                return n;
            }
            // Lists, [Serializable] class instances and other non-Object values are copied by
            // reference, so the clone shares them with the original, unlike Unity's Instantiate,
            // which gives the clone its own copies with references remapped.
            return _value;
        }

        // ---- messages ----
        static MethodInfo FindMethod(Type _type, string _name, int _params)
        {
            string key = _type.FullName + ":" + _name + ":" + _params;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (Type t = _type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == _name && mi.GetParameters().Length == _params) { m = mi; break; }
            methodCache[key] = m;
            return m;
        }

        static bool Invoke(object _target, MethodInfo _m, object[] _args)
        {
            try
            {
                object r = _m.Invoke(_target, _args);
                // Any message method that returns IEnumerator runs as a coroutine here, including
                // Awake and Update, which Unity does not run as coroutines.
                if (r is IEnumerator && _target is MonoBehaviour) StartCoroutine((MonoBehaviour)_target, (IEnumerator)r);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        internal static void Report(Exception _e)
        {
            Exceptions.Add(_e);
            Debug.LogError(_e.GetType().Name + ": " + _e.Message + "\n" + _e.StackTrace);
        }

        static void Call(Component _c, string _name)
        {
            if (!(_c is MonoBehaviour)) return;
            MethodInfo m = FindMethod(_c.GetType(), _name, 0);
            if (m != null) Invoke(_c, m, null);
        }

        internal static void SendMessage(GameObject _go, string _method, object _value, bool _hasValue, SendMessageOptions _options, bool _broadcast)
        {
            if (!_go.activeInHierarchy) return;
            bool received = false;
            List<GameObject> targets = new List<GameObject>();
            if (_broadcast) foreach (Transform t in _go.GetComponentsInChildren<Transform>()) targets.Add(t.m_go);
            else targets.Add(_go);
            foreach (GameObject go in targets)
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour)) continue;
                    MethodInfo m = FindMethod(c.GetType(), _method, 1);
                    if (m != null && _hasValue && (_value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(_value)))
                        received = Invoke(c, m, new[] { _value });
                    else if ((m = FindMethod(c.GetType(), _method, 0)) != null)
                        received = Invoke(c, m, null);
                }
            if (!received && _options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + _method + " has no receiver!");
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            Coroutine co = new Coroutine();
            co.owner = _owner;
            co.stack.Push(_routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine _co)
        {
            _co.steppedFrame = Time.frameCount;
            _co.wait = null;
            while (_co.stack.Count > 0)
            {
                IEnumerator top = _co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); _co.done = true; return; }
                if (!more) { _co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { _co.stack.Push((IEnumerator)y); continue; }
                _co.wait = y;
                if (y is WaitForSeconds) _co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
            _co.done = true;
        }

        static void RunCoroutines(bool _endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner == null || !co.owner.m_go.activeInHierarchy) { co.done = true; continue; }
                if (co.wait is WaitForEndOfFrame != _endOfFrame) continue;
                if (!_endOfFrame && co.steppedFrame == Time.frameCount) continue;
                if (co.wait is WaitForSeconds && Time.time < co.resumeAt) continue;
                if (co.wait is WWW && !((WWW)co.wait).isDone) continue;
                if (co.wait is Coroutine && !((Coroutine)co.wait).done) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- player loop ----
        static List<MonoBehaviour> Running(bool _startedOnly)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                    {
                        MonoBehaviour b = c as MonoBehaviour;
                        if ((object)b != null && b.m_enabled && b.awakened && (b.started || !_startedOnly)) list.Add(b);
                    }
            return list;
        }

        static void CallAll(string _name)
        {
            foreach (MonoBehaviour b in Running(true))
                if (!b.destroyed && b.m_enabled && b.m_go.activeInHierarchy) Call(b, _name);
        }

        public static void Frames(int _count)
        {
            for (int i = 0; i < _count; i++) Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            // Each frame advances the game time by exactly FrameTime scaled by timeScale, and
            // realtimeSinceStartup by FrameTime, unlike Unity, where frame length follows the real
            // clock.
            Time.time += FrameTime * Time.timeScale;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.realtimeSinceStartup += FrameTime;
            Input.touches = pendingTouches;
            // Touches set through SetTouches last for one frame only, while Unity keeps reporting
            // a held finger on every frame.
            pendingTouches = new Touch[0];
            foreach (Touch t in Input.touches)
                if (t.phase == TouchPhase.Began) Input.pressedAt[t.fingerId] = t.position;

            List<string[]> queued = new List<string[]>(messages);
            messages.Clear();
            foreach (string[] m in queued)
            {
                GameObject go = GameObject.Find(m[0]);
                if (go != null) go.SendMessage(m[1], m[2], SendMessageOptions.DontRequireReceiver);
                else Debug.LogWarning("UnitySendMessage: no object " + m[0]);
            }

            foreach (MonoBehaviour b in Running(false))
                if (!b.started && !b.destroyed && b.m_enabled && b.m_go.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // FixedUpdate and the Rigidbody step run exactly once per frame with that frame's
            // deltaTime, unlike Unity, which runs them on a fixed timestep zero or more times per
            // frame.
            CallAll("FixedUpdate");
            foreach (GameObject go in LiveObjects())
            {
                Rigidbody rb = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
                if (rb != null) rb.Step(Time.deltaTime);
            }
            CallAll("Update");
            RunCoroutines(false);
            foreach (GameObject go in LiveObjects())
            {
                Animation anim = go.activeInHierarchy ? go.GetComponent<Animation>() : null;
                if (anim != null && anim.enabled) anim.Advance(Time.deltaTime);
            }
            CallAll("LateUpdate");

            drawing = new List<Draw>();
            foreach (MonoBehaviour b in Running(true))
                if (!b.destroyed && b.m_enabled && b.m_go.activeInHierarchy)
                {
                    GUI.matrix = Matrix4x4.identity;
                    GUI.color = Color.white;
                    GUI.depth = 0;
                    // Each behaviour's OnGUI is called once per frame here, while Unity calls it
                    // once per GUI event, so at least for layout and for repaint.
                    Call(b, "OnGUI");
                }
            foreach (GameObject go in LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                    {
                        GUITexture gt = c as GUITexture;
                        GUIText tx = c as GUIText;
                        if ((object)gt != null && gt.enabled && gt.texture != null)
                            drawing.Add(new Draw { kind = "GUITexture", rect = gt.pixelInset, texture = gt.texture.name, color = gt.color });
                        if ((object)tx != null && tx.enabled)
                            drawing.Add(new Draw { kind = "GUIText", rect = tx.GetScreenRect(), text = tx.text, color = tx.material.color });
                    }
            Drawn = drawing;

            RunCoroutines(true);
            List<Object> doomed = new List<Object>(toDestroy);
            toDestroy.Clear();
            // Destroyed objects are removed only here, after OnGUI and the end-of-frame
            // coroutines, whereas Unity removes them after the Update loop and before rendering.
            foreach (Object o in doomed) DestroyNow(o);
        }

        public static void Pause(bool _paused)
        {
            foreach (MonoBehaviour b in Running(false))
            {
                MethodInfo m = FindMethod(b.GetType(), "OnApplicationPause", 1);
                if (m != null) Invoke(b, m, new object[] { _paused });
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Running(false)) Call(b, "OnApplicationQuit");
            foreach (GameObject go in LiveObjects())
                if ((object)go.transform.m_parent == null) DestroyNow(go);
            PlayerPrefs.Save();
        }
    }
}
