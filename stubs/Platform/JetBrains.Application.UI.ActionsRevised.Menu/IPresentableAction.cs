// Stand-in for the platform's action (often a group) whose presentation is updated in a data context.
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionsRevised.Menu
{
  public interface IPresentableAction : IAction
  {
    bool Update(IDataContext context, ActionPresentation presentation);
  }
}
