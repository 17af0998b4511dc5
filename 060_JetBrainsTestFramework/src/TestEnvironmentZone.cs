/*
 * Marks this assembly's components as requiring the tests environment zone and registers a
 * shell-level caches component for tests. It derives from ShellCaches, passes every dependency
 * straight to the base, and only reports PersistCaches as false.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.PersistentMap;
using JetBrains.Application.Threading;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.TestFramework.Application.Zones;

namespace JetBrains.TestFramework
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ITestsEnvZone>
  {
  }

  [ShellComponent]
  public class TestShellCaches : ShellCaches
  {
    public TestShellCaches(Lifetime lifetime, ILogger logger, DbDriverManager dbDriverManager,
      IApplicationHost applicationHost,
      PolymorphicMarshallers polymorphicMarshallers, IShellLocks locks)
      : base(lifetime, logger, dbDriverManager, applicationHost, polymorphicMarshallers, locks)
    {
    }

    protected override bool PersistCaches
    {
      get
      {
        return false;
      }
    }
  }
}
