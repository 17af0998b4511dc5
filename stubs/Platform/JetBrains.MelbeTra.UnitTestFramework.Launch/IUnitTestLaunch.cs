// Stand-in for the unit test framework's launch: one start of the tests of a session, with the output it writes.
namespace JetBrains.MelbeTra.UnitTestFramework.Launch
{
  public interface IUnitTestLaunch
  {
    IUnitTestSession Session { get; }

    IUnitTestLaunchOutput Output { get; }

    string Id { get; }

    /// <summary>The solution whose tests the launch runs.</summary>
    JetBrains.ProjectModel.ISolution Solution { get; }

    /// <summary>Ends when the launch ends.</summary>
    JetBrains.Lifetimes.Lifetime Lifetime { get; }

    /// <summary>Stops the launch's runs.</summary>
    void Abort();
  }
}
