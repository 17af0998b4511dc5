/*
 * Lists the filter states for project nodes, from None through Excluded.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public enum ProjectNodeFilterState
  {
    None,
    WithWarnings,
    Succeded,
    Skipped,
    Excluded
  }
}
