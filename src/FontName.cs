/// <summary>
/// Names the two fonts that callers pass to FontManager.GetBestFont for lookup.
/// </summary>
public enum FontName
{
    CooperBlack,
    Georgia,
}
