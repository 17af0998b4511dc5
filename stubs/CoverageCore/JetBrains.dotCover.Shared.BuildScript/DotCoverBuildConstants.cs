// Stand-in for the coverage product's constants that its build script generates: the product's version is the version
// this build gives its assemblies.
using System;

namespace JetBrains.dotCover.Shared.BuildScript
{
  public static class DotCoverBuildConstants
  {
    public static Version ProductVersion => typeof(DotCoverBuildConstants).Assembly.GetName().Version;

    /// <summary>The product's version as major, minor and patch numbers.</summary>
    public static string ProductSemanticVersion => ProductVersion.ToString(3);
  }
}
