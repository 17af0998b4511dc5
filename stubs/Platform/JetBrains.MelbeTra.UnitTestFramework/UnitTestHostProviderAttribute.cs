// Stand-in for the unit test framework's mark of a host provider: a component through which the IDE runs tests (locally,
// under a profiler, remotely); the framework's container creates each one.
using System;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class UnitTestHostProviderAttribute : Attribute
  {
  }
}
