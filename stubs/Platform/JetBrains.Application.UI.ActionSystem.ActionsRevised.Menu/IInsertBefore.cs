// Stand-in for the platform's placement of an action: in the group TGroup, before the action TBefore.
namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  public interface IInsertBefore<TGroup, TBefore> where TGroup : IAction where TBefore : IAction
  {
  }
}
