// Stand-in for the Windows event tracing (ETW) controller of the profiler: how its host is launched.
namespace JetBrains.Etw
{
  public static class EtwControllerApi
  {
    public enum HostLaunchMode
    {
      ChildProcess
    }
  }
}
