// Stand-in for the platform's installer data: the names of the macros that the installer replaces with folders as it
// installs, written $(Name) in installed values.
namespace JetBrains.Application.Install.InstallationData
{
  public static class InstallationMacroName
  {
    /// <summary>The product's installation folder.</summary>
    public const string Product = "Product";
  }
}
