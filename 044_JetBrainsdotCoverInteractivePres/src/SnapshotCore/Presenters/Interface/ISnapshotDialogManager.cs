/*
 * File selection dialogs for snapshots; each returns a bool and passes the chosen path or paths
 * back through out parameters, and source selection for merging yields an array.
 */
namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public interface ISnapshotDialogManager
  {
    bool SelectSourceSnapshotForOpening(out string fileName);
    bool SelectTargetSnapshotForSaving(string suggestedName, out string fileName);
    bool SelectSourceSnapshotsForMerging(out string[] fileNames);
    bool SelectTargetSnapshotForMerging(string suggestedName, out string fileName);
  }
}
