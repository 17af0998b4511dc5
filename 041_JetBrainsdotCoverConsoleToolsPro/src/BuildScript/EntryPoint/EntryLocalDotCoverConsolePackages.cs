/*
 * Exposes the console packages from a two-stage local build as build output artifacts: the build
 * step awaits the two-stage run for DotCoverConsolePackage, then wraps each result's Content file
 * in a new artifact of this type.
 */
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript;
using JetBrains.Build;
using JetBrains.Build.Running;
using JetBrains.DataFlow;
using JetBrains.Util.Storage;
using JetBrains.Util.Storage.StructuredStorage;

namespace JetBrains.dotCover.ConsoleTools.Product.BuildScript.EntryPoint
{
  [BuildArtifact(Cardinality.Multiple)]
  public class EntryLocalDotCoverConsolePackages : BuildOutputFileArtifact
  {
    public EntryLocalDotCoverConsolePackages([NotNull] SimpleFileItem file)
      : base(file)
    {
    }

    public EntryLocalDotCoverConsolePackages([NotNull] IStructuredStorage sstg)
      : base(sstg)
    {
    }

    [BuildStep]
    public static async Task<EntryLocalDotCoverConsolePackages[]> Run(Lifetime lifetime, ILocalTwoStageBuild build)
    {
      var p = await build.RunTwoStageAsync<DotCoverConsolePackage>(lifetime);
      // Produces one artifact per returned package, in the same order.
      return p.Select(x => new EntryLocalDotCoverConsolePackages(x.Content)).ToArray();
    }
  }
}
