// Stand-in for the incremental builder's view model of its runner, which the dashboard is given (it holds nothing here).
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class IncrementalRunnerViewModel : IIncrementalRunnerViewModel
  {
  }
}
