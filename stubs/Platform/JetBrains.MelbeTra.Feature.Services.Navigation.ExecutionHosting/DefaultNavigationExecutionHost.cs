// Stand-in for the navigation engine's default host of a solution's navigations (the IDE's, not rebuilt): one per
// solution.
using System.Runtime.CompilerServices;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ExecutionHosting
{
  public class DefaultNavigationExecutionHost : INavigationExecutionHost
  {
    private static readonly ConditionalWeakTable<ISolution, DefaultNavigationExecutionHost> ourHosts =
      new ConditionalWeakTable<ISolution, DefaultNavigationExecutionHost>();

    public static INavigationExecutionHost GetInstance(ISolution solution) => ourHosts.GetValue(solution, _ => new DefaultNavigationExecutionHost());
  }
}
