/*
 * Implements the Exit menu entry, which is always enabled and asks the shell's shutdown requests
 * component to shut the application down.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Environment;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [Action("DotCoverExitApplication", "E&xit", Id = 249)]
  internal class ExitApplicationAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Returns true with no check, so Exit is always available.
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<ApplicationShutdownRequests>().ShutdownRequested();
    }
  }
}
