// Stand-in for the platform's action with a check mark, updated and executed in a data context.
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionsRevised.Menu
{
  public interface ICheckableAction : IAction
  {
    bool Update(IDataContext context, CheckedActionPresentation presentation);
    void Execute(IDataContext context);
  }
}
