// Stand-in for the profiler's error for a configuration part that no factory makes.
using System;

namespace JetBrains.Profiler.Factories
{
  public class FactoryNotFoundException : Exception
  {
    public FactoryNotFoundException(string typeName) : base($"No factory makes {typeName}")
    {
      TypeName = typeName;
    }

    public string TypeName { get; }
  }
}
