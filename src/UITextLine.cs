/*
 * Shows one line of text through a GUIText component that Start adds. The text is placed within a
 * dimension box on its UIElement according to horizontal and vertical anchors. UIUpdate refreshes
 * the font and then the text and its pixel offset. Both steps do nothing until Start has created
 * the GUIText. Text comes from SetText or from localization; Start uses labelLocaId only when no
 * text was set beforehand.
 */
using System;
using System.Text;
using UnityEngine;

[RequireComponent(typeof(UIElement))]
public class UITextLine : MonoBehaviour, IUIUpdate
{
    public string labelLocaId;

    public string fontName;
    public FontName font;
    public int desiredFontSize;
    public Color fontColor;
    public Vector2 dimension;
    public TextPositionX textPosX = TextPositionX.Center;
    public TextPositionY textPosY = TextPositionY.Middle;

    [HideInInspector]
    public GUIText guitxt;
    private string text;
    private int lastFontSize = -1;

    public void Start()
    {
        guitxt = gameObject.AddComponent<GUIText>();

        // Text set through SetText or SetLocalizedText before Start takes precedence over
        // labelLocaId.
        if (text == null || text == String.Empty)
        {
            if (labelLocaId != null && labelLocaId != String.Empty)
            {
                SetLocalizedText(labelLocaId);
            }
        }
    }

    public void UIUpdate()
    {
        UpdateFont();
        UpdateText();
    }

    public void SetText(string _text)
    {
        text = _text;
    }

    public void SetLocalizedText(string _locaId)
    {
        text = LocaManager.GetString(_locaId);
    }

    public void SetDimension(int _x, int _y)
    {
        dimension.x = _x;
        dimension.y = _y;
    }

    private void UpdateFont()
    {
        if (guitxt == null)
        {
            return;
        }

        FontInstance fontInstance = FontManager.GetBestFont(font);
        Font guiFont = fontInstance.font;
        // Reassigns the font and material only when the best font's size changes. The starting
        // value of -1 makes the first call always assign them.
        if (lastFontSize != fontInstance.size)
        {
            lastFontSize = fontInstance.size;
            guitxt.font = guiFont;
            guitxt.material = guiFont.material;
        }
    }

    private void UpdateText()
    {
        if (guitxt == null)
        {
            return;
        }

        // Hides the text only when both values are exactly the empty string; a null text or id
        // does not match this check.
        if (labelLocaId == String.Empty && text == String.Empty)
        {
            guitxt.enabled = false;
            return;
        }

        guitxt.enabled = true;

        guitxt.text = text;
        guitxt.material.color = fontColor;

        // The component is looked up on every update, not cached.
        UIElement uiElement = gameObject.GetComponent<UIElement>();
        Vector2 position = uiElement.GetAccumulatedPosition();
        Rect rect = new Rect(position.x, position.y, dimension.x, dimension.y);

        // Only the width and height of the rendered text are used below, to shift the line by its
        // own size in pixels.
        Rect bounds = guitxt.GetScreenRect();
        rect = ApplyPosition(rect, bounds);
        guitxt.pixelOffset = new Vector2(rect.x, rect.y);
    }

    /// <summary>
    /// Works in two stages. First, it moves the anchor point within the dimension box in target
    /// units, where y grows upward, so Top adds the full height. Second, after scaling to screen
    /// pixels, it shifts by the text's pixel bounds. For example, with Center, x=100 and a width of
    /// 200, the anchor is at 200. At scale 1.5 and origin 0 that becomes 300, and a 60-pixel-wide
    /// text starts at 270.
    /// </summary>
    private Rect ApplyPosition(Rect rect, Rect bounds)
    {
        switch (textPosX)
        {
            case TextPositionX.Left:
                break;
            case TextPositionX.Center:
                rect.x += dimension.x / 2f;
                break;
            case TextPositionX.Right:
                rect.x += dimension.x;
                break;
        }

        switch (textPosY)
        {
            case TextPositionY.Top:
                rect.y += dimension.y;
                break;
            case TextPositionY.Middle:
                rect.y += dimension.y / 2f;
                break;
            case TextPositionY.Bottom:
                break;
        }

        // Must come between the two stages, because dimension is in target units while bounds are
        // already in screen pixels.
        rect = UIScaleManager.ApplyScaleInfo(rect);

        switch (textPosX)
        {
            case TextPositionX.Left:
                break;
            case TextPositionX.Center:
                rect.x += -bounds.width / 2f;
                break;
            case TextPositionX.Right:
                rect.x += -bounds.width;
                break;
        }

        switch (textPosY)
        {
            case TextPositionY.Top:
                break;
            case TextPositionY.Middle:
                rect.y += bounds.height/2f;
                break;
            case TextPositionY.Bottom:
                rect.y += bounds.height;
                break;
        }
        return rect;
    }
}
