// Stand-in for the platform's locks of the action manager: the shell's.
using JetBrains.Application.Threading;

namespace JetBrains.Application.UI.Actions.ActionManager
{
  public static class ActionManagerLocksEx
  {
    extension(IActionManager actionManager)
    {
      public IShellLocks Locks => JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<IShellLocks>();
    }
  }
}
