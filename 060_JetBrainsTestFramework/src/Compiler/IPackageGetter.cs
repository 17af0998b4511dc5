using JetBrains.Util;
using JetBrains.Util.Storage.Packages;

namespace JetBrains.TestFramework.Compiler
{
  /// <summary>Restores a NuGet package that a compiler needs (e.g. the compilers' package) into a folder and
  /// returns the folder it was expanded to.</summary>
  public interface IPackageGetter
  {
    FileSystemPath RestorePackageTo(JetPackageIdentity packageId, FileSystemPath destinationFolder);
  }
}
