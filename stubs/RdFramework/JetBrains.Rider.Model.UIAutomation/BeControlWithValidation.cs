// Stand-in for the IDE's model of a control whose value is validated (the IDE's UI, not rebuilt).
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public interface BeControlWithValidation
  {
    IOptProperty<ValidationResult> ValidationResult { get; }
  }
}
