// Stand-in for the platform's product binaries folder: where the product's assemblies lie side by side.
using JetBrains.Util;

namespace JetBrains.Application.BuildScript
{
  public class ProductBinariesDirArtifact
  {
    public ProductBinariesDirArtifact(FileSystemPath directory)
    {
      Directory = directory;
    }

    public FileSystemPath Directory { get; }
  }
}
