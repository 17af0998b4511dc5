// Stand-in for the product's action that inspects the code of the current project.
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection
{
  [Action("InspectCode.RunInspectionInCurrentProject", "Inspect code in current project")]
  public class RunInspectionInCurrentProjectAction : RunInspectionAction
  {
  }
}
