using UnityEngine;

/// <summary>
/// Moves the ui element's offset between a start and an end offset
/// </summary>
[RequireComponent(typeof(UIElement))]
public class UIAnimation : MonoBehaviour, IEarlyUIUpdate
{
    public float moveTimeSeconds = 2;
    public Vector2 startOffset;
    public Vector2 endOffset;
    private Vector2 lastPos;

    private float startTime = -1;
    private bool reverse = true;
    private UIElement uiElement;

    /// <summary>
    /// A zero x/y scale leaves placement to pixelInset alone; skipped when uiElement was already
    /// assigned.
    /// </summary>
    public void Awake()
    {
        // this could have been set before normall start() if we spawn new Prefabs (for landscape/portrait orientation
        if (uiElement == null)
        {
            this.transform.position = Vector3.zero;
            this.transform.eulerAngles = Vector3.zero;
            this.transform.localScale = new Vector3(0, 0, 1);
            uiElement = gameObject.GetComponent<UIElement>();
        }
    }

    public void EarlyUIUpdate()
    {
        if (startTime < 0)
            return;

        // Uses real time, so the animation ignores Time.timeScale. A negative startTime means
        // idle.
        float f = (Time.realtimeSinceStartup - startTime) / moveTimeSeconds;
        if (f >= 1.0f)
        {
            f = 1.0f;
            // Ends the run at exactly the final offset and marks it idle.
            startTime = -1;
        }

        Vector2 value = reverse ? Vector2.Lerp(endOffset, startOffset, f) : Vector2.Lerp(startOffset, endOffset, f);
        uiElement.offset = value;
    }

    /// <summary>
    /// Plays animation from 0 to 1.
    /// </summary>
    public void Show()
    {
        reverse = false;
        startTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Plays animation in reverse.
    /// </summary>
    public void Hide()
    {
        reverse = true;
        startTime = Time.realtimeSinceStartup;
    }

    public void ToggleAnimation()
    {
        // Ignored while an animation is still running.
        if (startTime > 0)
            return;

        if (reverse)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void Reset()
    {
        startTime = -1;

        reverse = true;
        uiElement.offset = startOffset;
        uiElement.Update();
    }

    public void Skip()
    {
        startTime = -1;
        reverse = false;

        uiElement.offset = endOffset;

        uiElement.Update();
    }
}
