// Stand-in for the platform's description of an application package: the files it installs.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Util.Storage.StructuredStorage;

namespace JetBrains.Application.BuildScript.Application
{
  public class ApplicationPackageArtifact
  {
    /// <summary>Rebuilds the package from structured storage: one child storage "File" per file.</summary>
    public ApplicationPackageArtifact(IStructuredStorage sstg)
    {
      Files = sstg.GetChildren("File").Select(file => new ApplicationPackageFile(file)).ToList();
    }

    public IList<ApplicationPackageFile> Files { get; }
  }
}
