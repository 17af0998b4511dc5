// Stand-in for the coverage workspace's setting of which unit tests' coverage the solution coverage's tree shows: all
// tests of all sessions, all tests of one session, or only the given tests of a session.
using System.Threading.Tasks;
using JetBrains.MelbeTra.TaskRunnerFramework;

namespace JetBrains.dotCover.Workspace.Contract.UnitTesting
{
  public interface IUnitTestsCoverageTreeConfigurator
  {
    /// <summary>Shows the coverage of all tests of all sessions.</summary>
    Task SetTotalGroupAsActiveAsync();

    /// <summary>Shows the coverage of all tests of the session of the id; of none when the id is null.</summary>
    Task SetUnitTestSessionTotalGroupAsActiveAsync(string sessionId);

    /// <summary>Shows the coverage of the given tests of the session of the id.</summary>
    Task SetActiveElementsAsync(string sessionId, CustomEnumerable<UnitTestPersistentElementId> elementIds);
  }
}
