/*
 * Draws one label with immediate-mode GUI. The whole GUI matrix is scaled by the smaller
 * screen-to-target ratio times a user factor, so positions are written in target units. Awake
 * fetches the font once. Each OnGUI pass copies the inspector fields into a shared style and
 * computes an aligned rect. It can also draw a box over the target area and a border around the
 * label.
 */
using UnityEngine;

public enum AlignX
{
    Left,
    Center,
    Right,
}

public enum AlignY
{
    Top,
    Middle,
    Bottom,
}

public class UITest : MonoBehaviour
{
    public float scaling = 1f;
    public Rect dimension = new Rect(0, 0, 200, 100);
    public bool wordWrap = true;

    public string text = "ananas";

    public Color fontColor = new Color(1f, 1f, 1f, 1f);
    public FontName fontName;
    public TextAnchor textAlign;

    public AlignX alignX;
    public AlignY alignY;

    public bool border = false;
    public bool show4to3ScreenRect = false;

    private Font font;

    /// <summary>
    /// Static, so every UITest instance writes its own settings into the same style just before
    /// drawing with it.
    /// </summary>
    private static GUIStyle guiStyle = GUIStyle.none;

    protected void Awake()
    {
        FontInstance fontInstance = FontManager.GetBestFont(fontName);
        font = fontInstance.font;
    }

    protected void OnGUI()
    {
        float scale = GetMinScale() * scaling;
        Vector3 scaleFactor = new Vector3(scale, scale, 1f);
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scaleFactor);

        guiStyle.font = font;
        guiStyle.wordWrap = wordWrap;
        guiStyle.alignment = textAlign;
        guiStyle.normal.textColor = fontColor;

        Rect alignedDimension = GetAlignedDimension();

        if (show4to3ScreenRect)
        {
            Vector2 targetSize = UIScaleTest.GetTargetScreenSize();
            // Dividing by scaling cancels that factor in the matrix, so the box covers exactly the
            // fitted target area in pixels.
            GUI.Box(new Rect(0, 0, targetSize.x / scaling, targetSize.y / scaling), string.Empty);
        }
        if (border)
        {
            GUI.Box(alignedDimension, string.Empty);
        }
        GUI.Label(alignedDimension, text, guiStyle);
    }

    private Rect GetAlignedDimension()
    {
        // Only x and y are divided by scaling, so the matrix keeps the position fixed while width
        // and height still grow with scaling.
        Rect result = new Rect(dimension.x / scaling, dimension.y / scaling, dimension.width, dimension.height);

        Vector2 targetSize = UIScaleTest.GetTargetScreenSize();
        float uiScale = GetMinScale() * scaling;
        // Gives the visible screen size in multiples of the target size under the current matrix.
        // For example, 1920 / (1024*1.40625) = 1.333. Center then adds 512*1.333 = 682.7, which is
        // half of the 1365.3 GUI units across the screen.
        float rectWidth = Screen.width / (targetSize.x * uiScale);
        float rectHeight = Screen.height / (targetSize.y * uiScale);

        switch (alignX)
        {
            case AlignX.Left:
                break;
            case AlignX.Center:
                result.x += targetSize.x / 2 * rectWidth;
                result.x -= dimension.width / 2f;
                break;
            case AlignX.Right:
                result.x += targetSize.x * rectWidth;
                result.x -= dimension.width;
                break;
        }

        switch (alignY)
        {
            case AlignY.Top:
                break;
            case AlignY.Middle:
                result.y += targetSize.y / 2 * rectHeight;
                result.y -= dimension.height / 2f;
                break;
            case AlignY.Bottom:
                result.y += targetSize.y * rectHeight;
                result.y -= dimension.height;
                break;
        }

        return result;
    }

    private float GetMinScale()
    {
        Vector2 targetSize = UIScaleTest.GetTargetScreenSize();
        // Same fit-inside rule as UIScaleManager, but it uses UIScaleTest's static target size.
        float scaleH = Screen.height / targetSize.y;
        float scaleW = Screen.width / targetSize.x;
        return Mathf.Min(scaleW, scaleH);
    }
}
