/// <summary>
/// Contract for an ad source: can it show now, set up, and show.
/// </summary>
public interface IConnector
{
    bool CanShow { get; }
    void Initialize();
    void Show();
}
