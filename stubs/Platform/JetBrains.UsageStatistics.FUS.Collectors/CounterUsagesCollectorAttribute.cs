// Stand-in for the platform's mark of a collector of counted feature usages: a component made as its instantiation says.
using System;
using JetBrains.Application.Parts;

namespace JetBrains.UsageStatistics.FUS.Collectors
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class CounterUsagesCollectorAttribute : Attribute
  {
    public CounterUsagesCollectorAttribute(Instantiation instantiation)
    {
      Instantiation = instantiation;
    }

    public Instantiation Instantiation { get; }
  }
}
