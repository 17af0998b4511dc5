// Stand-in for the platform's asynchronous look-up of a solution's component: the component, at once.
using System.Threading.Tasks;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.ProjectModel
{
  public static class SolutionComponentAsyncEx
  {
    public static Task<T> GetComponentAsync<T>(this ISolution solution, TaskPriority priority) where T : class =>
      Task.FromResult(solution.GetComponent<T>());
  }
}
