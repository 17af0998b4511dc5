// Stand-in for the product's catch clause of a C# try statement: its keyword.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface ICatchClause : ITreeNode
  {
    ITokenNode CatchKeyword { get; }
  }
}
