// Stand-in for the platform's logger of feature usages (a statistics service, not rebuilt: nothing is sent anywhere):
// each event logged is kept, in order, with its group, name and fields' values.
using System.Collections.Generic;

namespace JetBrains.UsageStatistics.FUS.EventLog.Fus
{
  public class FeatureUsageLogger
  {
    public List<LoggedEvent> Events { get; } = new List<LoggedEvent>();

    public void Log(string groupId, int groupVersion, string eventId, IDictionary<string, object> data)
    {
      lock (Events)
        Events.Add(new LoggedEvent(groupId, groupVersion, eventId, data));
    }

    public sealed class LoggedEvent
    {
      public LoggedEvent(string groupId, int groupVersion, string eventId, IDictionary<string, object> data)
      {
        GroupId = groupId;
        GroupVersion = groupVersion;
        EventId = eventId;
        Data = data;
      }

      public string GroupId { get; }
      public int GroupVersion { get; }
      public string EventId { get; }
      public IDictionary<string, object> Data { get; }
    }
  }
}
