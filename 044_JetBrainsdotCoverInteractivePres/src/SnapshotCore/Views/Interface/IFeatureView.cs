namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface
{
  /// <summary>
  /// A view of one feature; the presentation containers create it beside its presenter.
  /// </summary>
  public interface IFeatureView
  {
  }
}
