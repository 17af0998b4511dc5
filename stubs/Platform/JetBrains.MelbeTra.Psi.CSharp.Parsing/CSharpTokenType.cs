// Stand-in for the product's types of C#'s tokens.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Parsing
{
  public static class CSharpTokenType
  {
    public static readonly NodeType LBRACE = new NodeType("LBRACE");
  }
}
