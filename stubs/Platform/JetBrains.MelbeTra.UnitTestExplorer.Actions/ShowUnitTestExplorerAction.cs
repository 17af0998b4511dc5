// Stand-in for the unit test framework's action that shows the unit test explorer (the host's window, which is not
// rebuilt: running it shows nothing here).
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.UnitTestExplorer.Actions
{
  public class ShowUnitTestExplorerAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) => true;

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
    }
  }
}
