// Stand-in for the profiler's making of a host for host parameters: here always the local host.
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration.HostParameters;

namespace JetBrains.Profiler.Windows
{
  public static class HostUtil
  {
    public static LocalHost CreateHost(IHostParameters hostParameters, Lifetime lifetime, IHostManager hostManager) => new LocalHost();
  }
}
