/*
 * Marks this namespace as requiring the dotCover Visual Studio UI zone, and supplies a build step
 * that describes how the dotCover\VisualStudio subplatform is packaged for the supported Visual
 * Studio hosts.
 */
using JetBrains.dotCover.Vs.Presentation;
using JetBrains.Util;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Application.BuildScript.PackageSpecification;
using JetBrains.Build;
using JetBrains.Application.BuildScript.Compile;

namespace JetBrains.dotCover.Vs.Integration.Actions
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<IDotCoverVisualStudioUIZone>
    {
    }
}

namespace JetBrains.dotCover.Vs.Integration.BuildScript
{
    public static class VisualStudioPackageSpecification
    {
        /// <summary>
        /// Relative path under which the subplatform's assemblies are looked up and packaged,
        /// parsed once for the type.
        /// </summary>
        private static readonly SubplatformName ourSubplatformName =
            new SubplatformName(RelativePath.Parse(@"dotCover\VisualStudio"));

        [BuildStep]
        public static SubplatformComponentForPackagingFast[] GetArtifacts(AllAssembliesOnSources allassSrc)
        {
            // When the sources lack this subplatform, the step returns an empty array rather than
            // null, so no package is produced.
            if (!allassSrc.Has(ourSubplatformName))
                return EmptyArray<SubplatformComponentForPackagingFast>.Instance;

            return new[]
            {
                new SubplatformComponentForPackagingFast(ourSubplatformName,
                    new JetPackageMetadata
                    {
                        Spec = new JetSubplatformSpec
                        {
                            ComplementedProductName = "dotCover",
                            VsHosts = GlobalDefines.AllSupportedVsHosts
                        }
                    })
            };
        }
    }
}
