// Stand-in for the product's build system's description of a subplatform's package: the product it adds to, and the
// Visual Studio hosts it is made for.
namespace JetBrains.Application.BuildScript.PackageSpecification
{
  public sealed class JetSubplatformSpec
  {
    public string ComplementedProductName { get; set; }

    public string[] VsHosts { get; set; }

    /// <summary>The name of the host program that the package runs in.</summary>
    public string HostName { get; set; }
  }
}
