// Stand-in for the IDE's service that tells whether assembly files exist (a host service, not rebuilt): nothing of it
// is called here.
using JetBrains.Application.FileSystemTracker;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Infra
{
  public class AssemblyExistsService
  {
    public AssemblyExistsService(Lifetime lifetime, IFileSystemTracker fileSystemTracker, bool isTestMode)
    {
    }
  }
}
