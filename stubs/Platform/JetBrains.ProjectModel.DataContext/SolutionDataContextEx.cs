// Stand-in for the platform's data context of a solution: the context that holds just the solution.
using JetBrains.Application.DataContext;

namespace JetBrains.ProjectModel.DataContext
{
  public static class SolutionDataContextEx
  {
    public static IDataContext ToDataContext(this ISolution solution) => new SolutionDataContext(solution);

    private sealed class SolutionDataContext : IDataContext
    {
      public SolutionDataContext(ISolution solution)
      {
        Solution = solution;
      }

      public ISolution Solution { get; }

      /// <summary>The context holds no value by key.</summary>
      public T GetData<T>(DataConstant<T> key) where T : class => null;
    }
  }
}
