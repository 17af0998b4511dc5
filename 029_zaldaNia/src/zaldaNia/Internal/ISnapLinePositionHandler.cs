using zaldaNia.Canvas.Input;

namespace zaldaNia.Internal
{
  /// <summary>
  /// The snap lines of a gesture that an input mode context offers in its lookup: initialized once when the
  /// gesture starts, updated as it moves, and finished or canceled when it ends (see <see cref="SnapLinePositionHandler"/>).
  /// </summary>
  public interface ISnapLinePositionHandler
  {
    bool IsInitialized();
    bool IsCanceled();
    void Initialize(IInputModeContext context);
    void Update();
    void Finish();
    void Cancel();
  }
}
