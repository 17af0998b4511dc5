// Stand-in for the platform's internal menu of NuGet's dumps.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.IDE.Internal.NuGet
{
  [ActionGroup("NuGetDump", ActionGroupInsertStyles.Submenu)]
  public class NuGetDumpActionGroup : IAction
  {
  }
}
