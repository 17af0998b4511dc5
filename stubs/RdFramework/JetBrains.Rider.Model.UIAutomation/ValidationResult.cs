// Stand-in for the IDE's result of validating a control's value (the IDE's UI, not rebuilt): its state, message and the
// icon that marks it (a host's icon model; none for no mark).
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class ValidationResult
  {
    public ValidationResult(ValidationStates state, string resultMessage = null)
    {
      State = state;
      ResultMessage = resultMessage;
    }

    public ValidationStates State { get; }

    public string ResultMessage { get; }

    public IOptProperty<object> Icon { get; } = new OptProperty<object>();
  }
}
