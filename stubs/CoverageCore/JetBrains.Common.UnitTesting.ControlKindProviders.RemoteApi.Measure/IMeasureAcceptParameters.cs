// Stand-in for the profiler's remote API: what a controller is asked about a process that connects.
using JetBrains.Profiler.Windows.RemoteApi;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.RemoteApi.Measure
{
  public interface IMeasureAcceptParameters
  {
    ConnectionInfo ConnectionInfo { get; }
  }
}
