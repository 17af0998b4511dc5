// Stand-in for the platform's extensions of the files of assemblies and modules.
namespace JetBrains.Metadata.Utils
{
  public static class AssemblyNameExtensions
  {
    public static readonly string[] AllPossibleExtensionsForModules = {".dll", ".exe", ".winmd", ".netmodule"};
  }
}
