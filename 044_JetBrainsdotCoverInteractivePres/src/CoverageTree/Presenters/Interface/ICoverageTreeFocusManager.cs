namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface
{
  /// <summary>
  /// Gives the coverage tree the keyboard focus back, after an action on its nodes.
  /// </summary>
  public interface ICoverageTreeFocusManager
  {
    void TrySetFocus();
  }
}
