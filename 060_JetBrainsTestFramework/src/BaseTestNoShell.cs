using JetBrains.Lifetimes;
using JetBrains.TestFramework.Utils;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.TestFramework
{
  /// <summary>
  /// Base of the NUnit fixtures that need no shell: the fixture's test data folder (the assembly's test data path
  /// base and the fixture's relative path under it), a lifetime that lasts while the fixture runs, and data kept per
  /// fixture.
  /// </summary>
  public abstract class BaseTestNoShell
  {
    private LifetimeDefinition myTestFixtureLifetime;

    public UserDataHolder UserData { get; } = new UserDataHolder();

    /// <summary>The fixture's test data folder relative to the assembly's test data path base; empty for the base.</summary>
    protected virtual string RelativeTestDataPath => "";

    public FileSystemPath TestDataPath
    {
      get
      {
        var basePath = TestUtil.GetTestDataPathBase(GetType().Assembly);
        return string.IsNullOrEmpty(RelativeTestDataPath) ? basePath : basePath / RelativeTestDataPath;
      }
    }

    /// <summary>Ends when the fixture has run.</summary>
    public Lifetime TestFixtureLifetime
    {
      get
      {
        lock (this)
          return (myTestFixtureLifetime ?? (myTestFixtureLifetime = new LifetimeDefinition())).Lifetime;
      }
    }

    [OneTimeTearDown]
    public virtual void TestFixtureTearDown()
    {
      LifetimeDefinition definition;
      lock (this)
      {
        definition = myTestFixtureLifetime;
        myTestFixtureLifetime = null;
      }
      definition?.Terminate();
    }
  }
}
