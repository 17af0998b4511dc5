/*
 * Wraps one built file, the zip or NuGet package of the command-line tools, as a build artifact.
 * It can be built from a file item or from structured storage. A static build step turns each such
 * package into a deployable file.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Install;
using JetBrains.Application.BuildScript.PreCompile.ManagedProjectsStuffing.DevKit;
using JetBrains.Build;
using JetBrains.Build.Running;
using JetBrains.Util.Storage;
using JetBrains.Util.Storage.StructuredStorage;

namespace JetBrains.dotCover.ConsoleTools.Product.BuildScript
{
  [BuildArtifact(Cardinality.AtLeastOne)]
  public class DotCoverConsolePackage : BuildOutputFileArtifact
  {
    public DotCoverConsolePackage([NotNull]SimpleFileItem content)
      : base(content)
    {
    }

    public DotCoverConsolePackage([NotNull]IStructuredStorage sstg)
      : base(sstg)
    {
    }

    [NotNull]
    public SimpleFileItem Content
    {
      get { return File; }
    }

    public override string ToString()
    {
      return "DotCoverConsolePackage " + Content.RelativePath;
    }

    [BuildStep]
    public static InstallersPortablesZipsDeployableFile[] ToDeployable(BuildChainFlavor buildChainFlavor,
      ProductsToDeploy productsToDeploy, DotCoverConsolePackage[] consolePackages)
    {
      // Yields one deployable file per package, in the same order, each wrapping the package's
      // file item.
      return consolePackages.Select(x => new InstallersPortablesZipsDeployableFile(x.Content)).ToArray();
    }
  }
}
