// Stand-in for the product's build system's description of a package.
namespace JetBrains.Application.BuildScript.PackageSpecification
{
  public sealed class JetPackageMetadata
  {
    public JetSubplatformSpec Spec { get; set; }
  }
}
