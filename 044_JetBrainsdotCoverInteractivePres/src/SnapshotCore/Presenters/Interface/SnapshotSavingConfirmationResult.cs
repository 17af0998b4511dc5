/*
 * The three answers a snapshot saving confirmation can produce.
 */
namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public enum SnapshotSavingConfirmationResult
  {
    SaveSnapshot,
    DoNotSaveSnaphost,
    NeverSaveSnaphots
  }
}
