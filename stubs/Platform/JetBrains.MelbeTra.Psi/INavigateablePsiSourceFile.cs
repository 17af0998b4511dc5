// Stand-in for the language engine's source file that is navigated to by a path of its own (not a project file).
using JetBrains.Util;

namespace JetBrains.MelbeTra.Psi
{
  public interface INavigateablePsiSourceFile : IPsiSourceFile
  {
    FileSystemPath NavigationPath { get; }
  }
}
