// Stand-in for the platform's services of the PSI of a solution.
using JetBrains.Application.Parts;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class PsiServices : IPsiServices
  {
    public PsiServices(IPsiFiles files)
    {
      Files = files;
    }

    public IPsiFiles Files { get; }

    public JetBrains.MelbeTra.Psi.Search.IFinder AsyncFinder { get; } = new JetBrains.MelbeTra.Psi.Search.Finder();

    public JetBrains.MelbeTra.Psi.Search.SearchDomainFactory SearchDomainFactory { get; } = new JetBrains.MelbeTra.Psi.Search.SearchDomainFactory();
  }
}
