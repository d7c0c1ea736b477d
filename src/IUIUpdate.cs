/// <summary>
/// Contract for a UI update hook; UITextLine implements it to refresh its font and text.
/// </summary>
public interface IUIUpdate {
    void UIUpdate();
}
