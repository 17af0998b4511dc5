// Stand-in for the language engine's keys of the code model in a data context: the source file, the selected expression.
using JetBrains.Application.DataContext;

namespace JetBrains.MelbeTra.Psi.DataContext
{
  public static class PsiDataConstants
  {
    public static readonly DataConstant<IPsiSourceFile> SOURCE_FILE = new DataConstant<IPsiSourceFile>("SOURCE_FILE");

    /// <summary>The expression selected in the editor.</summary>
    public static readonly DataConstant<JetBrains.MelbeTra.Psi.Tree.IExpression> SELECTED_EXPRESSION = new DataConstant<JetBrains.MelbeTra.Psi.Tree.IExpression>("SELECTED_EXPRESSION");
  }
}
