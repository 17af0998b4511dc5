// Stand-in for the platform's action that waits for a requirement before it is updated.
using JetBrains.Application.DataContext;

namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  public interface IActionWithUpdateRequirement
  {
    IActionRequirement GetRequirement(IDataContext dataContext);
  }
}
