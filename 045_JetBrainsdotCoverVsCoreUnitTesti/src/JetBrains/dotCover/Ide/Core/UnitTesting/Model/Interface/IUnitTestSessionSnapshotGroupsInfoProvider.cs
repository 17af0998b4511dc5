using System.Collections.Generic;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface
{
  /// <summary>
  /// Tells, for a run, which tests go into each group of the coverage snapshot that the run makes.
  /// </summary>
  public interface IUnitTestSessionSnapshotGroupsInfoProvider
  {
    IReadOnlyDictionary<string, IReadOnlyCollection<UnitTestPersistentElementId>> GetRawSnapshotGroupNamesToElementIdsMap(IUnitTestRun run);
  }
}
