// Stand-in for the incremental builder's runner of builds: it builds only what changed, and is not the IDE's own.
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class IncrementalRunner : ISolutionBuilderRunner
  {
    public bool IsIncremental => true;

    public bool IsDefault() => false;
  }
}
