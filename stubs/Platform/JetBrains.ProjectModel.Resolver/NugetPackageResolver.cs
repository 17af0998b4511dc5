// Stand-in for the platform's resolver of the solution's NuGet packages: told of each package reference removed.
using JetBrains.DataFlow;
using JetBrains.ProjectModel.Search;

namespace JetBrains.ProjectModel.Resolver
{
  [SolutionComponent(JetBrains.Application.Parts.Instantiation.DemandAnyThreadSafe)]
  public class NugetPackageResolver
  {
    public ISignal<IProjectToPackageReferenceSearchDescriptor> OnPackageRemoved { get; } =
      new Signal<IProjectToPackageReferenceSearchDescriptor>("NugetPackageResolver.OnPackageRemoved");
  }
}
