// Stand-in for the product's action that inspects the code of the whole solution.
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection
{
  [Action("InspectCode.RunInspectionInSolution", "Inspect code in solution")]
  public class RunInspectionInSolutionAction : RunInspectionAction
  {
  }
}
