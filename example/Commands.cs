// The device's input and the player's views, one command a line.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Commands
{
    const string Usage = "usage: tap X Y | drag X1 Y1 X2 Y2 [N] | pinch X Y D1 D2 [N] | wait N | send OBJECT METHOD [ARG] | set OBJECT FIELD VALUE | news | pause | resume | quit | net on|off | screen | where OBJECT";

    /// <summary>
    /// Returns false only for quit, which ends Program's read loop; blank, unknown and malformed
    /// lines return true, the last two after printing Usage.
    /// </summary>
    public static bool Run(string _line)
    {
        // A null separator splits on any whitespace and empty entries are dropped, so "  tap  10
        // 20" is echoed as "> tap 10 20".
        string[] a = _line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
            return true;
        Console.WriteLine("> " + string.Join(" ", a));
        // Only tap, drag, pinch and wait read this; it is null when any later word isn't a number,
        // which sends those commands to Usage.
        float[] n = Nums(a);
        switch (a[0])
        {
            case "tap":
                if (n == null || n.Length != 2) break;
                Vector2 p = new Vector2(n[0], n[1]);
                // Touches calls Host.Frame once per phase, so Began and Ended land on separate
                // frames before the closing Host.Frames(2).
                Touches(TouchPhase.Began, p);
                Touches(TouchPhase.Ended, p);
                Host.Frames(2);
                return true;
            case "drag":
                if (n == null || n.Length < 4 || n.Length > 5) break;
                Vector2 p1 = new Vector2(n[0], n[1]), p2 = new Vector2(n[2], n[3]);
                // The optional count is truncated to an int, and 0 or less skips the Moved loop.
                // "drag 0 0 100 0 4" moves through x 25, 50, 75 and 100, so the last Moved is
                // already on the end point.
                int steps = n.Length > 4 ? (int)n[4] : 10;
                Touches(TouchPhase.Began, p1);
                for (int i = 1; i <= steps; i++)
                    Touches(TouchPhase.Moved, Vector2.Lerp(p1, p2, i / (float)steps));
                Touches(TouchPhase.Ended, p2);
                Host.Frames(2);
                return true;
            case "pinch":
                if (n == null || n.Length < 4 || n.Length > 5) break;
                int pSteps = n.Length > 4 ? (int)n[4] : 10;
                // D1 and D2 are finger spacings, not coordinates: "pinch 500 400 100 300" starts
                // the fingers at x 450 and 550 and ends them at 350 and 650, all at y 400.
                Pinch(TouchPhase.Began, n, n[2]);
                for (int i = 1; i <= pSteps; i++)
                    Pinch(TouchPhase.Moved, n, Mathf.Lerp(n[2], n[3], i / (float)pSteps));
                Pinch(TouchPhase.Ended, n, n[3]);
                Host.Frames(2);
                return true;
            case "wait":
                if (n == null || n.Length != 1) break;
                Host.Frames((int)n[0]);
                return true;
            case "send":
                if (a.Length < 3) break;
                GameObject go = Target(a[1]);
                // Target has already printed why, and no frames advance.
                if (go == null)
                    return true;
                // Words after METHOD are rejoined with single spaces before Arg converts them.
                if (a.Length == 3)
                    go.SendMessage(a[2]);
                else
                    go.SendMessage(a[2], Arg(go, a[2], string.Join(" ", a, 3, a.Length - 3)));
                Host.Frames(2);
                return true;
            case "set":
                if (a.Length < 4) break;
                GameObject obj = Target(a[1]);
                if (obj != null)
                    Set(obj, a[2], string.Join(" ", a, 3, a.Length - 3));
                // Frames advance even when the object wasn't found, unlike send.
                Host.Frames(2);
                return true;
            case "news":
                NewsSystem.ShowNews(true);
                Host.Frames(2);
                return true;
            case "pause":
            case "resume":
                Host.Pause(a[0] == "pause");
                Host.Frames(2);
                return true;
            case "quit":
                Host.Quit();
                return false;
            case "net":
                if (a.Length != 2 || (a[1] != "on" && a[1] != "off")) break;
                Host.SetReachability(a[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
                Host.Frames(2);
                return true;
            case "screen":
                // Only lists Host.Drawn, and no frames advance.
                foreach (Host.Draw d in Host.Drawn)
                    Console.WriteLine(d);
                return true;
            case "where":
                if (a.Length < 2) break;
                Where(string.Join(" ", a, 1, a.Length - 1));
                return true;
        }
        Console.WriteLine(Usage);
        return true;
    }

    static float[] Nums(string[] _a)
    {
        // A one-word line gives an empty array, not null. InvariantCulture reads "1.5" the same
        // under any system culture.
        float[] n = new float[_a.Length - 1];
        for (int i = 0; i < n.Length; i++)
            if (!float.TryParse(_a[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i]))
                return null;
        return n;
    }

    static void Touches(TouchPhase _phase, Vector2 _pos)
    {
        Host.SetTouches(new Touch(0, _pos, _phase));
        Host.Frame();
    }

    static void Pinch(TouchPhase _phase, float[] _n, float _dist)
    {
        // Fingers 0 and 1 sit _dist/2 either side of the center on the same y and share one phase,
        // with one frame per call.
        Host.SetTouches(new Touch(0, new Vector2(_n[0] - _dist / 2, _n[1]), _phase), new Touch(1, new Vector2(_n[0] + _dist / 2, _n[1]), _phase));
        Host.Frame();
    }

    // The inspector's and the native plug-ins' reach: any active object but the one that holds the ItemStore.
    static GameObject Target(string _name)
    {
        // Find returns only active objects, and the ItemStore check looks at this object's own
        // components, not at its children.
        GameObject go = GameObject.Find(_name);
        if (go == null)
            Console.WriteLine("no active object: " + _name);
        else if (go.GetComponent<ItemStore>() != null)
            Console.WriteLine(_name + " holds the ItemStore: billing answers come from the billing plug-in only");
        else
            return go;
        return null;
    }

    // ARG as the type of the method's parameter.
    static object Arg(GameObject _go, string _method, string _s)
    {
        // Components are scanned in order, and the first one-parameter method of that name, public
        // or not, decides the type. When conversion fails or no such method exists, the raw string
        // is sent, so an int parameter given "abc" receives "abc".
        foreach (Component c in _go.GetComponents<Component>())
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                if (m.Name == _method && m.GetParameters().Length == 1)
                    return Value(m.GetParameters()[0].ParameterType, _s) ?? _s;
        return _s;
    }

    static void Set(GameObject _go, string _field, string _s)
    {
        foreach (Component c in _go.GetComponents<Component>())
        {
            // Only public instance fields count, not properties. The first component with the
            // field ends the search even when conversion fails, so a same-named field on a later
            // component is never reached.
            FieldInfo f = c.GetType().GetField(_field, BindingFlags.Public | BindingFlags.Instance);
            if (f == null)
                continue;
            object v = Value(f.FieldType, _s);
            // Type.Name gives the runtime name, so a bool field given "yes" prints "yes is not a
            // Boolean".
            if (v == null)
                Console.WriteLine(_s + " is not a " + f.FieldType.Name);
            else
                f.SetValue(c, v);
            return;
        }
        Console.WriteLine("no public field " + _field + " on " + _go.name);
    }

    // int, float, bool, an enum value's name, else the string; null when _s doesn't read as that type.
    static object Value(Type _type, string _s)
    {
        int i;
        float f;
        bool b;
        if (_type == typeof(int))
            return int.TryParse(_s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? (object)i : null;
        if (_type == typeof(float))
            return float.TryParse(_s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? (object)f : null;
        if (_type == typeof(bool))
            return bool.TryParse(_s, out b) ? (object)b : null;
        // IsDefined matches names exactly and case-sensitively, so a number or a lowercase name
        // gives null. Unlisted types such as Vector3 give null as well.
        if (_type.IsEnum)
            return Enum.IsDefined(_type, _s) ? Enum.Parse(_type, _s) : null;
        return _type == typeof(string) ? _s : null;
    }

    static void Where(string _name)
    {
        GameObject go = GameObject.Find(_name);
        // For objects that Find misses, this walks each indexed scene object and its descendants,
        // inactive ones included, and keeps the first match.
        if (go == null)
            foreach (GameObject o in Scenes.Objects.Values)
                foreach (Transform t in o.GetComponentsInChildren<Transform>(true))
                    if (go == null && t.name == _name)
                        go = t.gameObject;
        if (go == null)
        {
            Console.WriteLine("no object: " + _name);
            return;
        }
        Vector3 p = go.transform.position, e = go.transform.eulerAngles;
        // An object at (3, 0.5, -3) with no rotation prints "position (3.00, 0.50, -3.00) euler
        // (0.0, 0.0, 0.0)".
        string s = string.Format(CultureInfo.InvariantCulture, "{0}: position ({1:F2}, {2:F2}, {3:F2}) euler ({4:F1}, {5:F1}, {6:F1}) active {7}",
            _name, p.x, p.y, p.z, e.x, e.y, e.z, go.activeInHierarchy);
        Renderer r = go.GetComponent<Renderer>();
        if (r != null)
            s += string.Format(CultureInfo.InvariantCulture, " renderer {0} alpha {1:F2}", r.enabled, r.material.color.a);
        // The screen point is left out for cameras and UI elements, or when there is no main
        // camera. Otherwise it projects the world position through Camera.main.
        if (Camera.main != null && go.GetComponent<UIElement>() == null && go.GetComponent<Camera>() == null)
        {
            Vector3 sp = Camera.main.WorldToScreenPoint(p);
            s += string.Format(CultureInfo.InvariantCulture, " screen ({0:F0}, {1:F0})", sp.x, sp.y);
        }
        Console.WriteLine(s);
    }
}
