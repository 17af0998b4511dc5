namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  /// <summary>
  /// A presenter of one feature of a workspace or snapshot view; the presentation containers create
  /// them, and the workspace presenter gathers them by this interface.
  /// </summary>
  public interface IFeaturePresenter
  {
  }
}
