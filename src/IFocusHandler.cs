/// <summary>
/// Contract for a component that is told through OnGetFocus when it gets focus.
/// </summary>
public interface IFocusHandler {
    void OnGetFocus();
}
