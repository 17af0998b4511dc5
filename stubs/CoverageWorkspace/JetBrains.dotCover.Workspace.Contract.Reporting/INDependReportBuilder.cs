// Stand-in for the coverage workspace's builder of the NDepend coverage report of the open snapshot.
using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Workspace.Contract.Reporting
{
  public interface INDependReportBuilder
  {
    void BuildReport(string fileName, bool includeEnvironmentSpecificInfo, ProgressId progressId);
  }
}
