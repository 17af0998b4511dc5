// Stand-in for the product's build system's description of the zones that a package turns on.
namespace JetBrains.Application.BuildScript.PackageSpecification
{
  public sealed class JetSubplatformZoningSpecArtifact
  {
    /// <summary>The names of the zones turned on.</summary>
    public string[] Activates { get; set; }
  }
}
