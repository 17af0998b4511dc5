// Stand-in for the profiler API that a profiled program calls to steer the performance profiler measuring it. The calls
// reach a profiler core loaded in the process; none is loaded here (the core is a stand-in that measures nothing), so,
// as the API does without a profiler, they do nothing.
namespace JetBrains.Profiler.Api
{
  public static class MeasureProfiler
  {
    /// <summary>Collects what is measured from now on into the named group.</summary>
    public static void StartCollectingData(string groupName)
    {
    }

    /// <summary>Saves what was collected.</summary>
    public static void SaveData()
    {
    }
  }
}
