// Stand-in for the product's build system's description of a package.
namespace JetBrains.Application.BuildScript.PackageSpecification
{
  public sealed class JetPackageMetadata
  {
    public JetSubplatformSpec Spec { get; set; }

    /// <summary>The product that the package is, as the installer and the about box present it.</summary>
    public ProductInfo ProductInfo { get; set; }

    /// <summary>The zones that the package turns on.</summary>
    public JetSubplatformZoningSpecArtifact ZoningSpec { get; set; }
  }
}
