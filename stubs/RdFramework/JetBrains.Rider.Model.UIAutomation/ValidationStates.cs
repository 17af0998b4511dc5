// Stand-in for the IDE's states of a control's validation.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum ValidationStates
  {
    Valid,
    Warning,
    Error
  }
}
