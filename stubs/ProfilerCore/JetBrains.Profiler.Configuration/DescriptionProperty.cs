// Stand-in for the profiler's description of one setting of a configuration: its identity, its value and how it is
// shown.
using System;

namespace JetBrains.Profiler.Configuration
{
  public sealed class DescriptionProperty
  {
    public DescriptionProperty(Guid id, string displayName, object value, string[] displayValues, DescriptionPropertyFlags flags)
    {
      Id = id;
      DisplayName = displayName;
      Value = value;
      DisplayValues = displayValues;
      Flags = flags;
    }

    public Guid Id { get; }

    public string DisplayName { get; }

    public object Value { get; }

    public string[] DisplayValues { get; }

    public DescriptionPropertyFlags Flags { get; }
  }
}
