// Stand-in for the platform's group of feature usage events: its id and version, and the events registered in it, which
// log to the feature usage logger.
using JetBrains.UsageStatistics.FUS.EventLog.Events;
using JetBrains.UsageStatistics.FUS.EventLog.Fus;

namespace JetBrains.UsageStatistics.FUS.EventLog
{
  public class EventLogGroup
  {
    public EventLogGroup(string id, string description, int version, FeatureUsageLogger logger)
    {
      Id = id;
      Version = version;
      Logger = logger;
    }

    public string Id { get; }
    public int Version { get; }
    public FeatureUsageLogger Logger { get; }

    public EventId2<T1, T2> RegisterEvent<T1, T2>(string eventId, string description, EventField<T1> field1, EventField<T2> field2) =>
      new EventId2<T1, T2>(this, eventId, field1, field2);
  }
}
