// Stand-in for the product's build system's component of a subplatform to pack: the subplatform and the package's
// description.
using JetBrains.Application.BuildScript.PackageSpecification;
using JetBrains.Application.BuildScript.Solution;

namespace JetBrains.Application.BuildScript.Compile
{
  public sealed class SubplatformComponentForPackagingFast
  {
    public SubplatformComponentForPackagingFast(SubplatformName subplatformName, JetPackageMetadata metadata)
    {
      SubplatformName = subplatformName;
      Metadata = metadata;
    }

    public SubplatformName SubplatformName { get; }

    public JetPackageMetadata Metadata { get; }
  }
}
