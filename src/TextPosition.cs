/// <summary>
/// Horizontal and vertical anchors that UITextLine uses to place text within its dimension box.
/// </summary>
public enum TextPositionX
{
    Left,
    Center,
    Right,
}

public enum TextPositionY
{
    Top,
    Middle,
    Bottom
}
