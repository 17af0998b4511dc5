// Stand-in for the product's action that finds the code issues of the code entity selected.
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection
{
  [Action("InspectCode.FindCodeIssues", "Find code issues")]
  public class FindCodeIssuesAction : RunInspectionAction
  {
  }
}
