// Stand-in for the platform's access to the components of a solution.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.Components;

namespace JetBrains.ProjectModel
{
  public static class SolutionComponentsEx
  {
    /// <summary>The solution's components of the type: those of its container, for a solution that is one.</summary>
    public static Task<IEnumerable<T>> GetComponentsAsync<T>(this ISolution solution) =>
      Task.FromResult((solution as IComponentContainer)?.GetComponents<T>() ?? Enumerable.Empty<T>());

    /// <summary>The solution's components of the type: those of its container, for a solution that is one, else those of
    /// the container attached to it.</summary>
    public static IEnumerable<T> GetComponents<T>(this ISolution solution) =>
      (solution as IComponentContainer ?? SolutionModelEx.TryGetComponentContainer(solution))?.GetComponents<T>() ?? Enumerable.Empty<T>();

    public static SolutionLifetimes GetSolutionLifetimes(this ISolution solution) => solution.GetComponent<SolutionLifetimes>();

    /// <summary>Lives until the solution closes.</summary>
    public static JetBrains.Lifetimes.Lifetime GetLifetime(this ISolution solution) => solution.GetSolutionLifetimes().UntilSolutionCloseLifetime;

    /// <summary>A solution stands until its lifetime ends.</summary>
    public static bool IsValid(this ISolution solution) =>
      solution.TryGetComponent<SolutionLifetimes>()?.UntilSolutionCloseLifetime.IsAlive ?? true;
  }
}
