// Stand-in for the unit test framework's mark of a host provider that the IDE offers by name among the ways to run tests.
using System;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class UnitTestHostProviderDescriptorAttribute : Attribute
  {
  }
}
