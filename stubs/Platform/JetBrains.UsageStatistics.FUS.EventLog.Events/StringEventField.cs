// Stand-in for the platform's field of a feature usage event that logs a text, which the statistics service checks by
// the named rule (the service's, so it is only named here).
namespace JetBrains.UsageStatistics.FUS.EventLog.Events
{
  public class StringEventField : EventField<string>
  {
    public StringEventField(string name, string validationRule) : base(name)
    {
      ValidationRule = validationRule;
    }

    public string ValidationRule { get; }
  }
}
