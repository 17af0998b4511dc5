namespace JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface
{
  /// <summary>
  /// Where a coverage filter is kept and applies: for all solutions, or for the open solution only.
  /// </summary>
  public enum FilterScope
  {
    Global,
    Solution
  }
}
