// Stand-in for the platform's provider of the entries (workflows) of a context menu of actions, of one group of menus.
using System.Collections.Generic;
using JetBrains.Application.DataContext;

namespace JetBrains.MelbeTra.Feature.Services.ActionsMenu
{
  public interface IWorkflowProvider<out TWorkflow, TActionGroup>
  {
    /// <summary>The entries that the context allows; none when it allows none.</summary>
    IEnumerable<TWorkflow> CreateWorkflow(IDataContext dataContext);
  }
}
