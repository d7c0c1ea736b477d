/// <summary>
/// Vertical edge alignment for a UIElement; with None, UITexture flips its scaled y to top-down.
/// </summary>
public enum UIAlignY
{
    None,
    Top,
    Bottom
}
