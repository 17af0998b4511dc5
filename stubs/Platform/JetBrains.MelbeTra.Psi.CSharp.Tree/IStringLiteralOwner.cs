// Stand-in for the language engine's C# expression that holds string literals (an engine, not rebuilt): its literals'
// tokens.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface IStringLiteralOwner : ICSharpExpression
  {
    IList<ITreeNode> StringLiterals { get; }
  }
}
