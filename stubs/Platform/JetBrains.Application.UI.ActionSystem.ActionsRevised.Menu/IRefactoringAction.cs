// Stand-in for the platform's mark of an action that is a refactoring.
namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  public interface IRefactoringAction : IAction
  {
  }
}
