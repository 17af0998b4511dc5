/*
 * Maps a local directory to the identifier of its remote file storage.
 */
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  internal interface IRemoteFileStoragesManager
  {
    string GetRemoteFileStorageIdForLocalDirectory(FileSystemPath directory);
  }
}
