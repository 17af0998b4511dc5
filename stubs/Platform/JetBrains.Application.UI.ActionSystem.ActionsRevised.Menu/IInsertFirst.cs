// Stand-in for the platform's placement of an action: first in the group TGroup.
namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  public interface IInsertFirst<TGroup> where TGroup : IAction
  {
  }
}
