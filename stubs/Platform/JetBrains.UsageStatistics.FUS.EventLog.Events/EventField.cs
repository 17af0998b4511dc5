// Stand-in for the platform's field of a feature usage event: its name, and the value logged for a value given.
namespace JetBrains.UsageStatistics.FUS.EventLog.Events
{
  public abstract class EventField<T>
  {
    protected EventField(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public virtual object ToLoggedValue(T value) => value;
  }
}
