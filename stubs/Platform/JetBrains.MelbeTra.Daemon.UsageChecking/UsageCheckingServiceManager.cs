// Stand-in for the product's manager of the usage checking of code analysis (an engine part, carried only).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.UsageChecking
{
  [SolutionComponent]
  public class UsageCheckingServiceManager
  {
  }
}
