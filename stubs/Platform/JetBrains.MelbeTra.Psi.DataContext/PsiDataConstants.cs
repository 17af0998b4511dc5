// Stand-in for the language engine's keys of the code model in a data context: the source file.
using JetBrains.Application.DataContext;

namespace JetBrains.MelbeTra.Psi.DataContext
{
  public static class PsiDataConstants
  {
    public static readonly DataConstant<IPsiSourceFile> SOURCE_FILE = new DataConstant<IPsiSourceFile>("SOURCE_FILE");
  }
}
