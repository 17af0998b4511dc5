// Stand-in for the platform's discovery of the packages deployed in a folder: the package metadata files (*.JetMetadata) already expanded there.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Util;

namespace JetBrains.Application.Environment
{
  public class DeployedPackagesDiscovery
  {
    public enum DiscoveryFlags
    {
      All
    }

    private DeployedPackagesDiscovery(IList<DeployedFolder> folders)
    {
      Folders = folders;
    }

    public IList<DeployedFolder> Folders { get; }

    /// <summary>The folder's catalog; a folder that does not exist fails.</summary>
    public static DeployedPackagesDiscovery CreateFromFolder(FileSystemPath folder, DiscoveryFlags flags)
    {
      var metadataFiles = Directory.GetFiles(folder.FullPath, "*.JetMetadata").OrderBy(f => f, System.StringComparer.Ordinal)
        .Select(f => new JetMetadataFile(RelativePath.Parse(Path.GetFileName(f)))).ToList();
      return new DeployedPackagesDiscovery(new[] {new DeployedFolder(folder, metadataFiles)});
    }

    public sealed class DeployedFolder
    {
      internal DeployedFolder(FileSystemPath location, IList<JetMetadataFile> preExpandedJetMetadataFiles)
      {
        Location = location;
        PreExpandedJetMetadataFiles = preExpandedJetMetadataFiles;
      }

      public FileSystemPath Location { get; }

      /// <summary>The package metadata files found in the folder, each one a structured storage of its package.</summary>
      public IList<JetMetadataFile> PreExpandedJetMetadataFiles { get; }
    }

    public sealed class JetMetadataFile
    {
      internal JetMetadataFile(RelativePath path)
      {
        Path = path;
      }

      /// <summary>Relative to the folder's location.</summary>
      public RelativePath Path { get; }
    }
  }
}
