// Stand-in for the platform's owner of a solution, as the solution tells it: its component.
namespace JetBrains.ProjectModel
{
  public static class SolutionOwnerEx
  {
    extension(ISolution solution)
    {
      public ISolutionOwner SolutionOwner => solution.GetComponent<ISolutionOwner>();
    }
  }
}
