// Stand-in for the coverage workspace's builder of the Json coverage report of the open snapshot.
using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Workspace.Contract.Reporting
{
  public interface IJsonReportBuilder
  {
    void BuildReport(string fileName, bool includeEnvironmentSpecificInfo, ProgressId progressId);
  }
}
