// Stand-in for the platform's helpers of any element of the project model: whether it still stands, and the solution it
// is in (a solution is its own; an element of a project, such as a reference, is in its project's).
namespace JetBrains.ProjectModel
{
  public static class ProjectModelElementSolutionEx
  {
    public static bool IsValid(this IProjectModelElement element) =>
      element is IProjectItem item ? item.IsValid() : !(element is ISolution solution) || solution.IsValid();

    public static ISolution GetSolution(this IProjectModelElement element) =>
      element as ISolution ?? (element as IProjectItem)?.GetSolution();

    public static ISolution GetSolution(this IProjectElement element) => element.GetProject()?.GetSolution();
  }
}
