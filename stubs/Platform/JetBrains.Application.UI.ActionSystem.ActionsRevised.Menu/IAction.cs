// Stand-in for the platform's mark of an action or action group that the action system loads by its attribute.
namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  public interface IAction
  {
  }
}
