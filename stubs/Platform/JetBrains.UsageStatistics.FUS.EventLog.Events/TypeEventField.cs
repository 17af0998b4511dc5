// Stand-in for the platform's field of a feature usage event that logs a type: its full name.
using System;

namespace JetBrains.UsageStatistics.FUS.EventLog.Events
{
  public class TypeEventField : EventField<Type>
  {
    public TypeEventField(string name) : base(name)
    {
    }

    public override object ToLoggedValue(Type value) => value?.FullName;
  }
}
