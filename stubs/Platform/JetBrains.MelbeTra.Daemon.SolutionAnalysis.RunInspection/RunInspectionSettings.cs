// Stand-in for the product's settings of inspection runs in a solution: the issue types their results hide at first.
using System.Collections.Generic;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection
{
  [SolutionComponent]
  public class RunInspectionSettings
  {
    public static RunInspectionSettings GetInstance(ISolution solution) => solution.GetComponent<RunInspectionSettings>();

    public IEnumerable<IIssueType> DefaultIssueTypesToHide { get; set; } = new List<IIssueType>();
  }
}
