namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface
{
  /// <summary>
  /// A column of the coverage tree beside the symbol's, shown when enabled, ordered by priority.
  /// </summary>
  public interface ICoverageTreeDetailsColumnPresenter : ICoverageTreeColumnPresenter
  {
    bool Enabled { get; }

    int Priority { get; }
  }
}
