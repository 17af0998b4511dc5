// Stand-in for the platform's collector of counted feature usages: the group of events it logs.
using JetBrains.UsageStatistics.FUS.EventLog;

namespace JetBrains.UsageStatistics.FUS.Collectors
{
  public abstract class CounterUsagesCollector
  {
    public abstract EventLogGroup GetGroup();
  }
}
