/*
 * BookSnapshot returns an int; GetSnapshotScope resolves a scope from a user-side snapshot id.
 */
using JetBrains.dotMemory.Model.Interface;

namespace JetBrains.dotMemoryUnit.Server
{
  public interface ISnapshotService
  {
    int BookSnapshot();

    ISnapshotScope GetSnapshotScope(int userSideSnapshotId);
  }
}
