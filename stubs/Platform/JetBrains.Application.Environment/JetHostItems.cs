// Stand-in for the platform's last steps of describing an application's host, in the form of static calls: objects put
// into the container, and the run.
using JetBrains.Application.Environment.HostParameters;
using JetBrains.Common.Util.Shell.ConsoleHelpers;

namespace JetBrains.Application.Environment
{
  public static class JetHostItems
  {
    public static JetHost CustomAdd(JetHost host, InsertObjectToComponentContianerMixIn mixIn) => host.CustomAdd(mixIn);

    public static HostRunVerdict CreateAndRun(JetHost host) => host.CreateAndRun();
  }
}
