using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolls a container of entries by finger drag with damping and clamping, and only activates the
/// entries that fall inside the visible window.
/// </summary>
public class ScrollableList : MonoBehaviour
{
    public UIElement container; //the container with all buttons as child GOs
    public bool verticalScrolling;

    public float emptySlotsAtStart; //adds empty space on start to see the first few levels

    public int borderY; //that can be adjusted in order for the list to feel good (also with io8)
    public int borderX;
    public int elementOffset = -160; //space between entries

    public float sensitivity = 1.8f;

    private float delta = 0;
    private int numVisibleElements;

    protected float scroll;//current scroll value, same on all platforms
    private int visibleSlots = -1;

    public float emptySlotsAtEnd = 2; //adds empty space in the end to make room for going back and search box
    public bool changeCamClipPlanes = true;
    private Vector2 targetSize = new Vector2(1024, 768);

    protected List<ScrollableListElement> buttons = new List<ScrollableListElement>();

    /// <summary>
    /// Entries are laid out by index; the first empty slots shift them so index 0 sits after
    /// emptySlotsAtStart gaps. With elementOffset -160 and 2 empty slots, vertical entry 3 gets y =
    /// -480 - 320 = -800.
    /// </summary>
    protected ScrollableListElement AddElement(ScrollableListElement _prefab)
    {
        ScrollableListElement elem = (ScrollableListElement)Instantiate(_prefab);
        elem.transform.parent = container.transform;
        int index = buttons.Count;
        elem.name = index.ToString() + elem.name;

        // Starts hidden so Update can activate and populate it once it scrolls into view.
        elem.SetVisible(false); //will be set by update automatically

        Vector2 ofs = Vector2.zero;
        if (verticalScrolling)
        {
            ofs.y = index * elementOffset + emptySlotsAtStart * elementOffset;
        }
        else
        {
            ofs.x = index * elementOffset + emptySlotsAtStart * elementOffset;
        }
        elem.SetOffset(ofs);

        buttons.Add(elem);

        // Every added entry counts toward the scroll range.
        numVisibleElements = buttons.Count;

        return elem;
    }

    protected void OnEnable()
    {
        FingerGestures.OnFingerDragMove += OnDragMove;
    }

    protected void OnDisable()
    {
        FingerGestures.OnFingerDragMove -= OnDragMove;
        // Drops leftover momentum so the list does not keep drifting when re-enabled.
        delta = 0;
    }

    protected void ClearList()
    {
        buttons.Clear();
        Utils.DestroyChildren(container.transform);
    }

    private void OnDragMove(int _fingerIndex, Vector2 _fingerPos, Vector2 _delta)
    {
        // Only the drag component along the scroll axis counts; sensitivity scales it, e.g. a 10
        // pixel drag becomes 18.
        delta = verticalScrolling ? _delta.y : _delta.x;
        delta *= sensitivity;
    }

    //returns the overall scaling factor on the screen, prepares other scaling methods
    protected virtual float GetScale()
    {
        float scaleX = Screen.width / targetSize.x;
        float scaleY = Screen.height / targetSize.y;
        return Mathf.Min(scaleX, scaleY);
    }

    protected void Update()
    {
        float scale = GetScale();
        // Momentum decays by 2% per frame and snaps to zero once under half a target pixel, so
        // scrolling stops.
        delta *= 0.98f;
        if (Mathf.Abs(delta / scale) < 0.5f) delta = 0;

        float nextScroll = scroll + delta / scale;
        // Moves only 20% of the way toward the new value each frame, smoothing jumps between drag
        // events.
        float t = 0.8f;
        scroll = scroll * t + nextScroll * (1 - t);

        // Total content length in target pixels; with offset -160, 10 entries and 2 empty slots at
        // each end this is 2240.
        float scrollMax = -elementOffset * (numVisibleElements + emptySlotsAtEnd + emptySlotsAtStart);

        if (verticalScrolling)
        {
            // Vertical scroll stays in [0, scrollMax - 768]; if the content is shorter than the
            // screen the lower clamp wins and it stays at 0.
            scroll = Mathf.Min(scrollMax - targetSize.y, scroll);
            scroll = Mathf.Max(0, scroll);
        }
        else
        {
            // Horizontal scroll runs negative, so it is clamped to [scrollMax + 1024, 0] with the
            // same meaning mirrored.
            scroll = Mathf.Max(scrollMax + targetSize.x, scroll);
            scroll = Mathf.Min(0, scroll);
        }

        //HOW MANY SLOTS WILL FIT!?
        float slotWidth = Mathf.Abs(elementOffset);
        if (verticalScrolling)
        {
            // Flooring keeps the container on whole pixels.
            container.offset.y = Mathf.Floor(scroll);
            // Slots that fit in the screen length minus the border, rounded up so a partly shown
            // entry is counted.
            visibleSlots = Mathf.CeilToInt((Screen.height / scale - borderY) / slotWidth);
        }
        else
        {
            container.offset.x = Mathf.Floor(scroll);
            visibleSlots = Mathf.CeilToInt((Screen.width / scale - borderX) / slotWidth);
        }

        // First entry index in view; may be negative near the start, which simply shows from index
        // 0.
        int visMin = Mathf.FloorToInt(Mathf.Abs(scroll) / slotWidth - emptySlotsAtStart);
        int visMax = visMin + visibleSlots;

        for (int i = 0; i < buttons.Count; i++)
        {
            // visMax is inclusive, so one more entry than visibleSlots is kept active as a margin.
            if (i < visMin || i > visMax)
            {
                buttons[i].SetVisible(false);
            }
            else
            {
                // Entries already active are skipped so Populate runs once each time an entry
                // comes into view, not every frame.
                if (buttons[i].gameObject.activeInHierarchy) continue;
                buttons[i].SetVisible(true);
                buttons[i].Populate();
            }
        }
    }

    protected virtual void Awake()
    {
        // The scroll value is saved per GameObject name in PlayerPrefs, so lists with the same
        // name share it.
        ClipCameraPlanes();
        scroll = PlayerPrefs.GetFloat(this.gameObject.name + "_scrollBackup");
    }

    protected virtual void OnDestroy()
    {
        UndoClip();
        PlayerPrefs.SetFloat(this.gameObject.name + "_scrollBackup", scroll);
    }

    protected void ClipCameraPlanes()
    {
        if (changeCamClipPlanes && Camera.main != null)
        {
            // The original far plane is stored first so UndoClip can restore it; far is then
            // pulled just past near so the main camera renders almost nothing behind the list.
            PlayerPrefs.SetFloat(this.gameObject.name + "_farClipBackup", Camera.main.farClipPlane);
            Camera.main.farClipPlane = Camera.main.nearClipPlane + 0.001f;
        }
    }

    protected void UndoClip()
    {
        if (changeCamClipPlanes && Camera.main != null)
        {
            // Restores the value saved by ClipCameraPlanes; must pair with a previous clip call.
            Camera.main.farClipPlane = PlayerPrefs.GetFloat(this.gameObject.name + "_farClipBackup");
        }
    }

    protected void ResetScrolling()
    {
        scroll = 0;

        // The stored scroll is cleared only when clipping is enabled, though OnDestroy saves it
        // either way.
        if (changeCamClipPlanes)
        {
            PlayerPrefs.SetFloat(this.gameObject.name + "_scrollBackup", 0);
        }
    }
}
