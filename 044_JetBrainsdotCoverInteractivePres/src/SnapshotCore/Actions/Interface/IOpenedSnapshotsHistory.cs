/*
 * Notified of an opened snapshot, which is passed as a string.
 */
namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface
{
  public interface IOpenedSnapshotsHistory
  {
    void HandleSnapshotOpened(string snapshot);
  }
}
