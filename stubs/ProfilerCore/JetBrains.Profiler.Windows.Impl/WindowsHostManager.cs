// Stand-in for the profiler's host manager of a program that runs its profiling on its main thread, for a lifetime:
// the local host of the host manager stand-in.
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Profiler.Windows.Impl
{
  public sealed class WindowsHostManager : HostManager
  {
    public WindowsHostManager(Lifetime lifetime, IThreading threading)
    {
    }
  }
}
