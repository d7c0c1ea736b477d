/// <summary>
/// Contract for a late UI update callback; UIProgressBar implements it to resize its bar.
/// </summary>
public interface ILateUIUpdate {
    void LateUIUpdate();
}
