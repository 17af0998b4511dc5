// Stand-in for the language engine's path of a source file: its project file's.
using JetBrains.Util;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiSourceFileLocationEx
  {
    public static FileSystemPath GetLocation(this IPsiSourceFile sourceFile) => sourceFile.ProjectFile.Location;
  }
}
