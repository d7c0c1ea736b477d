// Stand-in of the Unity engine (not Unity): camera projection, box colliders and raycasts, a plain rigidbody,
// animation timing, audio (logged), renderers and the immediate-mode GUI (recorded per frame, not rendered).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.LiveObjects())
                {
                    Camera c = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return Screen.width / (float)Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 _p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (_p - transform.position);
            return new Vector3((l.x / (l.z * TanHalf * Aspect) + 1) / 2, (l.y / (l.z * TanHalf) + 1) / 2, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 _p)
        {
            Vector3 v = WorldToViewportPoint(_p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 _p) { return new Vector3(_p.x / Screen.width, _p.y / Screen.height, _p.z); }
        public Vector3 ScreenToWorldPoint(Vector3 _p)
        {
            float nx = _p.x / Screen.width * 2 - 1, ny = _p.y / Screen.height * 2 - 1;
            Vector3 l = new Vector3(nx * _p.z * TanHalf * Aspect, ny * _p.z * TanHalf, _p.z);
            return transform.position + transform.rotation * l;
        }
        public Ray ScreenPointToRay(Vector3 _p)
        {
            Vector3 far = ScreenToWorldPoint(new Vector3(_p.x, _p.y, 1));
            return new Ray(transform.position, far - transform.position);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Vector3 ClosestPointOnBounds(Vector3 _p) { return bounds.ClosestPoint(_p); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // The world-space box around the transformed collider.
        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 w = transform.TransformPoint(corner);
                    min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                    max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray _ray, out RaycastHit _hit, float _maxDistance, int _layerMask)
        {
            _hit = new RaycastHit();
            bool found = false;
            foreach (GameObject go in Host.LiveObjects())
            {
                if (!go.activeInHierarchy || ((1 << go.layer) & _layerMask) == 0) continue;
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    float d;
                    if (box.enabled && box.bounds.IntersectRay(_ray, out d) && d <= _maxDistance && (!found || d < _hit.distance))
                    {
                        found = true;
                        _hit = new RaycastHit { collider = box, point = _ray.GetPoint(d), distance = d };
                    }
                }
            }
            return found;
        }
    }

    // No physics world: force -> velocity (damped by drag) -> position, no gravity, no collisions.
    public class Rigidbody : Component
    {
        public float mass = 1;
        public float drag;
        public Vector3 velocity;
        Vector3 force;

        public void AddForce(Vector3 _force) { force += _force; }

        internal void Step(float _dt)
        {
            velocity += force / mass * _dt;
            velocity *= Mathf.Clamp01(1 - drag * _dt);
            force = Vector3.zero;
            transform.position += velocity * _dt;
        }
    }

    public class AnimationClip : Object
    {
        public float length = 1;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1;
        public bool enabled;
        public float length { get { return clip.length; } }
    }

    // Timing only: a clip plays until its time reaches its length.
    public class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();

        public void AddClip(AnimationClip _clip, string _name)
        {
            AnimationState s = this[_name];
            if (s == null) states.Add(s = new AnimationState { name = _name });
            s.clip = _clip;
        }

        public AnimationState this[string _name]
        {
            get { return states.Find(s => s.name == _name); }
        }

        public bool Play(string _name)
        {
            AnimationState s = this[_name];
            if (s == null) return false;
            Stop();
            s.enabled = true;
            s.time = 0;
            Debug.Log("animation: " + name + " plays " + _name);
            return true;
        }
        public void CrossFade(string _name, float _fadeLength) { Play(_name); }
        public void Stop() { foreach (AnimationState s in states) s.enabled = false; }
        public bool IsPlaying(string _name) { AnimationState s = this[_name]; return s != null && s.enabled; }
        public bool isPlaying { get { return states.Exists(s => s.enabled); } }
        public void Sample() { }

        internal void Advance(float _dt)
        {
            foreach (AnimationState s in states)
            {
                if (!s.enabled) continue;
                s.time += _dt * s.speed;
                if (s.time >= s.length) { s.enabled = false; s.time = 0; }
            }
        }
    }

    public class AudioClip : Object
    {
    }

    // Sounds are logged and listed in Host.Sounds.
    public class AudioSource : Behaviour
    {
        static void Played(AudioClip _clip, string _where)
        {
            string clip = _clip == null ? "(none)" : _clip.name;
            Host.Sounds.Add(clip);
            Debug.Log("sound: " + clip + _where);
        }
        public void PlayOneShot(AudioClip _clip) { Played(_clip, ""); }
        public void PlayOneShot(AudioClip _clip, float _volume) { Played(_clip, ""); }
        public static void PlayClipAtPoint(AudioClip _clip, Vector3 _position) { Played(_clip, " at " + _position); }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats;
        public Material material { get { return materials[0]; } set { materials[0] = value; } }
        public Material[] materials { get { return mats ?? (mats = new[] { new Material() }); } set { mats = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Font : Object
    {
        Material mat;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public bool HitTest(Vector3 _screenPosition) { return pixelInset.Contains(_screenPosition); }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Font font;
        public int fontSize = 16;
        public Vector2 pixelOffset;
        Material mat;
        public Material material { get { return mat ?? (mat = font != null ? font.material : new Material()); } set { mat = value; } }

        // Estimated from the text: no font rasteriser here.
        public Rect GetScreenRect()
        {
            string[] lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            return new Rect(pixelOffset.x, pixelOffset.y, longest * fontSize * 0.5f, lines.Length * fontSize);
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    [Serializable]
    public class GUIStyle
    {
        static GUIStyle noneStyle = new GUIStyle();
        public static GUIStyle none { get { return noneStyle; } }
        public Font font;
        public bool wordWrap;
        public TextAnchor alignment;
        public float fixedWidth, fixedHeight;
        public GUIStyleState normal = new GUIStyleState();
    }

    // Immediate-mode GUI: every call is recorded for the frame in screen pixels (matrix applied, y down).
    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;
        public static int depth;

        static Rect Record(string _kind, Rect _rect, string _text, Texture _texture, Color _color)
        {
            Vector3 a = matrix.MultiplyPoint3x4(new Vector3(_rect.x, _rect.y, 0));
            Vector3 b = matrix.MultiplyPoint3x4(new Vector3(_rect.xMax, _rect.yMax, 0));
            Rect r = new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
            Host.drawing.Add(new Host.Draw { kind = _kind, rect = r, text = _text, texture = _texture == null ? null : _texture.name, color = _color });
            return r;
        }

        public static bool Button(Rect _rect, string _text) { return Button(_rect, _text, GUIStyle.none); }
        public static bool Button(Rect _rect, string _text, GUIStyle _style)
        {
            Rect r = Record("Button", _rect, _text, _style.normal.background, color);
            Vector2 b;
            foreach (Touch t in Input.touches)
                if (t.phase == TouchPhase.Ended && r.Contains(new Vector2(t.position.x, Screen.height - t.position.y))
                    && Input.pressedAt.TryGetValue(t.fingerId, out b) && r.Contains(new Vector2(b.x, Screen.height - b.y))) return true;
            return false;
        }
        public static void Label(Rect _rect, string _text, GUIStyle _style) { Record("Label", _rect, _text, null, _style.normal.textColor); }
        public static void Box(Rect _rect, string _text) { Record("Box", _rect, _text, null, color); }
        public static void DrawTexture(Rect _rect, Texture _texture) { Record("DrawTexture", _rect, null, _texture, color); }
        public static string TextField(Rect _rect, string _text, GUIStyle _style)
        {
            Record("TextField", _rect, _text, null, _style.normal.textColor);
            return _text;
        }
    }
}
