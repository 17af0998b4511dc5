// Stand-in for the platform's priorities of an action's handlers: a handler of a higher priority runs before the others.
namespace JetBrains.Application.UI.ActionsRevised.Handlers
{
  public enum ActionHandlerPriority
  {
    Normal,
    High,
    Highest
  }
}
