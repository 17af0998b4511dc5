// Stand-in for the IDE's solution explorer (a host window, not rebuilt): showing an element of the solution in it.
namespace JetBrains.ProjectModel
{
  public interface ISolutionExplorer
  {
    void ShowInSolutionExplorer(IProjectModelElement element, bool activate);
  }
}
