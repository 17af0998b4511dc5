// Stand-in for the profiler API that a profiled program calls to steer the performance profiler measuring it. The calls
// reach a profiler core loaded in the process; none is loaded here (the core is a stand-in that measures nothing), so
// the API keeps for the process what the core would be told: the group that data goes to, and each save of the data.
namespace JetBrains.Profiler.Api
{
  public static class MeasureProfiler
  {
    /// <summary>The group that what is measured from now on goes to; null before any was named.</summary>
    public static string CollectingGroup { get; private set; }

    /// <summary>How many times the collected data was saved in this process.</summary>
    public static int SaveCount { get; private set; }

    /// <summary>Collects what is measured from now on into the named group.</summary>
    public static void StartCollectingData(string groupName)
    {
      CollectingGroup = groupName;
    }

    /// <summary>Saves what was collected.</summary>
    public static void SaveData()
    {
      SaveCount++;
    }
  }
}
