// Stand-in for the platform's lifetimes of an open solution: the one that ends when the solution closes.
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel
{
  [SolutionComponent]
  public class SolutionLifetimes
  {
    public SolutionLifetimes(Lifetime lifetime)
    {
      UntilSolutionCloseLifetime = lifetime;
    }

    public Lifetime UntilSolutionCloseLifetime { get; }
  }
}
