// Stand-in for the coverage workspace's test that covered a node: the test's persistent id and its session's id.
using JetBrains.MelbeTra.TaskRunnerFramework;

namespace JetBrains.dotCover.Workspace.Contract.CoverageTreeReverseCoverage
{
  public sealed class CoveringTestId
  {
    public CoveringTestId(UnitTestPersistentElementId unitTestPersistentElementId, string sessionId)
    {
      UnitTestPersistentElementId = unitTestPersistentElementId;
      SessionId = sessionId;
    }

    public UnitTestPersistentElementId UnitTestPersistentElementId { get; }

    public string SessionId { get; }
  }
}
