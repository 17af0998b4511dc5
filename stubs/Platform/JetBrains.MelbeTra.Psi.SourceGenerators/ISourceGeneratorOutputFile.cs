// Stand-in for the code model's source file that a source generator wrote: the path it is navigated at, when it has one.
using JetBrains.Util;

namespace JetBrains.MelbeTra.Psi.SourceGenerators
{
  public interface ISourceGeneratorOutputFile
  {
    /// <summary>Null when the file is not on disk.</summary>
    VirtualFileSystemPath NavigationPath { get; }
  }
}
