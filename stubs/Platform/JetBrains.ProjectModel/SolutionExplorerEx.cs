// Stand-in for the platform's ways to show the solution explorer (a host window): shown alone, or on an element, or on
// what a search finds.
using JetBrains.ProjectModel.Search;

namespace JetBrains.ProjectModel
{
  public static class SolutionExplorerEx
  {
    public static void ShowInSolutionExplorer(this ISolutionExplorer explorer) => explorer.ShowInSolutionExplorer((IProjectModelElement) null, true);

    public static void ShowInSolutionExplorer(this ISolutionExplorer explorer, IProjectModelElement element) =>
      explorer.ShowInSolutionExplorer(element, true);

    /// <summary>Shows the explorer on the element that the search finds (none: the explorer alone).</summary>
    public static void ShowInSolutionExplorer(this ISolutionExplorer explorer, IProjectModelElementSearchDescriptor searchDescriptor, bool activate) =>
      explorer.ShowInSolutionExplorer((IProjectModelElement) null, activate);
  }
}
