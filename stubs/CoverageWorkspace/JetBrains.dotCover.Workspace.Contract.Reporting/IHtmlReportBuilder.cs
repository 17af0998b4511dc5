// Stand-in for the coverage workspace's builder of the HTML coverage report of the open snapshot.
using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Workspace.Contract.Reporting
{
  public interface IHtmlReportBuilder
  {
    void BuildReport(string fileName, bool includeEnvironmentSpecificInfo, CustomWebProxySettings proxySettings, ProgressId progressId);
  }
}
