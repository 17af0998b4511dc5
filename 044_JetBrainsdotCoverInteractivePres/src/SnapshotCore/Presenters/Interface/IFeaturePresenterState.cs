namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  /// <summary>
  /// The saved state of a stateful feature presenter, kept in the snapshot's settings under its type
  /// name and handed back when the snapshot is shown again.
  /// </summary>
  public interface IFeaturePresenterState
  {
  }
}
