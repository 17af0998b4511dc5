// Stand-in for the platform's handlers asked before a solution closes; the parts only take them.
namespace JetBrains.ProjectModel
{
  public interface IQuerySolutionCloseHandler
  {
  }
}
