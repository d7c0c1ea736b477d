/// <summary>
/// Contract for a component that exposes an argument-free EarlyUIUpdate callback.
/// </summary>
public interface IEarlyUIUpdate {
    void EarlyUIUpdate();
}
