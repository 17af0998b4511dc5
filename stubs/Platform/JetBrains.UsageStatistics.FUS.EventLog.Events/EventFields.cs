// Stand-in for the platform's makers of feature usage events' fields.
namespace JetBrains.UsageStatistics.FUS.EventLog.Events
{
  public static class EventFields
  {
    public static TypeEventField Type(string name, string description) => new TypeEventField(name);

    public static StringEventField StringValidatedByCustomRule(string name, string description, string rule) => new StringEventField(name, rule);
  }
}
