/*
 * Maps a unit test session id to a snapshot directory under a root directory, and tries to map a
 * directory back to its session id.
 */
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface
{
  [PublicAPI]
  public interface IUnitTestSessionSnapshotLocationProvider
  {
    FileSystemPath GetRootDirectory();
    RelativePath GetSessionSnapshotDirectory([NotNull] string sessionId);
    bool TryGetSessionIdByDirectory([NotNull] RelativePath directory, out string sessionId);
  }
}
