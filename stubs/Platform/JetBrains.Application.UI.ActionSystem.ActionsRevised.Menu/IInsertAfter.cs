// Stand-in for the platform's placement of an action: in the group TGroup, after the action TAfter.
namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  public interface IInsertAfter<TGroup, TAfter> where TGroup : IAction where TAfter : IAction
  {
  }
}
