// Stand-in for the platform's feature usage event of two fields: logging it logs the fields' values under their names
// to its group's logger.
using System.Collections.Generic;

namespace JetBrains.UsageStatistics.FUS.EventLog.Events
{
  public class EventId2<T1, T2>
  {
    private readonly EventLogGroup myGroup;
    private readonly string myEventId;
    private readonly EventField<T1> myField1;
    private readonly EventField<T2> myField2;

    public EventId2(EventLogGroup group, string eventId, EventField<T1> field1, EventField<T2> field2)
    {
      myGroup = group;
      myEventId = eventId;
      myField1 = field1;
      myField2 = field2;
    }

    public void Log(T1 value1, T2 value2) =>
      myGroup.Logger.Log(myGroup.Id, myGroup.Version, myEventId, new Dictionary<string, object>
      {
        [myField1.Name] = myField1.ToLoggedValue(value1),
        [myField2.Name] = myField2.ToLoggedValue(value2)
      });
  }
}
