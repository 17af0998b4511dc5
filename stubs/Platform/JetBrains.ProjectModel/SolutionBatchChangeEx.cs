// Stand-in for the platform's solution as a whole: its collector of batched changes (one for each solution), and a
// visit of each of its projects' trees.
using System.Runtime.CompilerServices;

namespace JetBrains.ProjectModel
{
  public static class SolutionBatchChangeEx
  {
    private static readonly ConditionalWeakTable<ISolution, ProjectModelBatchChangeManager> ourManagers =
      new ConditionalWeakTable<ISolution, ProjectModelBatchChangeManager>();

    extension(ISolution solution)
    {
      public ProjectModelBatchChangeManager BatchChangeManager => ourManagers.GetValue(solution, _ => new ProjectModelBatchChangeManager());

      public void Accept(RecursiveProjectVisitor visitor)
      {
        foreach (var project in solution.GetAllProjects())
          project.Accept(visitor);
      }
    }
  }
}
