// Stand-in for the unit test framework's entry to its sessions and results.
namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public interface IUnitTestingFacade
  {
    IUnitTestResultManager ResultManager { get; }

    IUnitTestSessionManager SessionManager { get; }

    /// <summary>A run of the tests, started when its host and session are given.</summary>
    UnitTestRun Run(UnitTestElements elements);
  }
}
