// Stand-in for the language engine's keys of the code model in a data context: the source file, the selected code
// elements, the selected expression.
using JetBrains.Application.DataContext;

namespace JetBrains.MelbeTra.Psi.DataContext
{
  public static class PsiDataConstants
  {
    public static readonly DataConstant<IPsiSourceFile> SOURCE_FILE = new DataConstant<IPsiSourceFile>("SOURCE_FILE");

    /// <summary>The expression selected in the editor.</summary>
    /// <summary>The code elements selected (in the editor, a tree or a diagram).</summary>
    public static readonly DataConstant<System.Collections.Generic.ICollection<IDeclaredElement>> DECLARED_ELEMENTS =
      new DataConstant<System.Collections.Generic.ICollection<IDeclaredElement>>("DECLARED_ELEMENTS");

    public static readonly DataConstant<JetBrains.MelbeTra.Psi.Tree.IExpression> SELECTED_EXPRESSION = new DataConstant<JetBrains.MelbeTra.Psi.Tree.IExpression>("SELECTED_EXPRESSION");
  }
}
