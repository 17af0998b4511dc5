// Stand-in for the platform's services of the PSI of a solution: its files.
using JetBrains.MelbeTra.Psi.Files;

namespace JetBrains.MelbeTra.Psi
{
  public interface IPsiServices
  {
    IPsiFiles Files { get; }
  }
}
