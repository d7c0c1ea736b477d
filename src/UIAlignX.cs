/*
 * Horizontal edge alignment for a UIElement; with None, UITexture keeps its scaled x position.
 */
using UnityEngine;

public enum UIAlignX
{
    None,
    Left,
    Right
}
