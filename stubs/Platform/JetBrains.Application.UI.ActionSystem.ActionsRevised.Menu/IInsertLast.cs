// Stand-in for the platform's placement of an action: last in the group TGroup.
namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  public interface IInsertLast<TGroup> where TGroup : IAction
  {
  }
}
