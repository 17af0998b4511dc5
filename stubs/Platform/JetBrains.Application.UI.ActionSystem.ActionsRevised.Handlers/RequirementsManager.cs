// Stand-in for the IDE's manager of action requirements (a host, not rebuilt): an action runs once its requirement is
// ready; here the requirement is made ready on the caller's thread, then the action runs.
using System;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Handlers
{
  public class RequirementsManager
  {
    public RequirementsManager(IShellLocks locks, Lifetime lifetime, ILogger logger)
    {
    }

    public virtual void ExecuteActionAsync(IActionRequirement requirement, Action continueWith, Action failWith, bool showMelbeTraIsThinking)
    {
      try
      {
        if (!requirement.IsReady)
          requirement.GetReady();
      }
      catch (Exception)
      {
        failWith();
        return;
      }
      continueWith();
    }
  }
}
