// Stand-in for the product's policy of where code analysis runs (an engine part, carried only).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon
{
  [SolutionComponent]
  public class DaemonEnablePolicy
  {
  }
}
