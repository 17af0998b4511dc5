// Stand-in for the platform's action that waits for a requirement before it is executed.
using JetBrains.Application.DataContext;

namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  public interface IActionWithExecuteRequirement
  {
    IActionRequirement GetRequirement(IDataContext dataContext);
  }
}
