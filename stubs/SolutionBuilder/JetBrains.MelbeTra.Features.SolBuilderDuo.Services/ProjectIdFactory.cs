// Stand-in for the incremental builder's factory of the projects' ids.
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class ProjectIdFactory
  {
  }
}
