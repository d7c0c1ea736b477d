using UnityEngine;

/// <summary>
/// A entry in a scrollable list.
/// </summary>
public abstract class ScrollableListElement : MonoBehaviour
{
    /// <summary>
    /// Fills the entry with content; called each time the entry becomes visible.
    /// </summary>
    public abstract void Populate();
    public abstract void SetOffset(Vector2 _offset);
    /// <summary>
    /// Toggles the whole entry hierarchy, which is also what the list checks through
    /// activeInHierarchy.
    /// </summary>
    public virtual void SetVisible(bool _visible)
    {
        Utils.SetActiveRecursively(this.gameObject, _visible);
    }
}
