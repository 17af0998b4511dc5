// Stand-in for the platform's services of the PSI of a solution: its files, its search engine and search domains.
using JetBrains.MelbeTra.Psi.Files;

namespace JetBrains.MelbeTra.Psi
{
  public interface IPsiServices
  {
    IPsiFiles Files { get; }

    JetBrains.MelbeTra.Psi.Search.IFinder AsyncFinder { get; }

    JetBrains.MelbeTra.Psi.Search.SearchDomainFactory SearchDomainFactory { get; }
  }
}
