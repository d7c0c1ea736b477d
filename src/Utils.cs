/*
 * Static helpers for printing lists, switching or destroying whole GameObject hierarchies and
 * rounding rects down.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    public static string ListToString<T>(List<T> _list)
    {
        string s = "[";
        for (int i = 0; i < _list.Count; i++)
            s += (i > 0 ? ", " : "") + _list[i];
        return s + "]";
    }

    public static void SetActiveRecursively(GameObject _obj, bool _active)
    {
        _obj.SetActive(_active);
        for (int i = 0; i < _obj.transform.childCount; i++)
            SetActiveRecursively(_obj.transform.GetChild(i).gameObject, _active);
    }

    public static void DestroyChildren(Transform _parent)
    {
        // Walking forward by index works because Object.Destroy takes effect later, so childCount
        // stays the same inside the loop.
        for (int i = 0; i < _parent.childCount; i++)
            Object.Destroy(_parent.GetChild(i).gameObject);
    }

    public static Rect FloorRect(Rect _rect)
    {
        return new Rect(Mathf.Floor(_rect.x), Mathf.Floor(_rect.y), Mathf.Floor(_rect.width), Mathf.Floor(_rect.height));
    }
}
