/*
 * Joins workspace closing with a priority, a bool query, a cancellation notice and a pre-close
 * hook.
 */
namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public interface IWorkspaceCloseHandler
  {
    int QueryClosePriority { get; }
    bool QueryClose();
    void OnCloseCancelled();
    void BeforeClosed();
  }
}
