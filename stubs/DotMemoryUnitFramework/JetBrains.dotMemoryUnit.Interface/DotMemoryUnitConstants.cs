// Stand-in for the memory unit-testing framework's constants shared by its client and server.
using System;

namespace JetBrains.dotMemoryUnit.Interface
{
  public static class DotMemoryUnitConstants
  {
    /// <summary>The version of the framework, the one its client and server agree on.</summary>
    public static readonly Version Version = new Version(3, 0);
  }
}
