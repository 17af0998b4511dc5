// Stand-in for the platform's instance of an open solution: the container of its solution instance components
// ([SolutionInstanceComponent]), which takes the shell's components too, alive until the solution closes.
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Impl
{
  public class SolutionInstance
  {
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();
    private readonly ComponentContainer myContainer;

    public SolutionInstance(ShellPartCatalogSet catalogSet, IComponentContainer shellContainer, SolutionElement solution,
      ProductConfigurations productConfigurations)
    {
      Solution = solution;
      myContainer = new ComponentContainer(myLifetime.Lifetime, "SolutionInstance")
        .RegisterCatalog<SolutionInstanceComponentAttribute>(catalogSet).ChainTo(shellContainer);
      myContainer.Register(solution);
      SolutionModelEx.AttachComponentContainer(solution, myContainer);
    }

    public SolutionElement Solution { get; }

    public IComponentContainer InstanceComponentContainer => myContainer;

    internal void Compose() => myContainer.Compose();

    internal void Close() => myLifetime.Terminate();
  }
}
