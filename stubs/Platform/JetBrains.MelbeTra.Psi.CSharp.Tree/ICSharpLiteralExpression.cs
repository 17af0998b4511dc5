// Stand-in for the language engine's C# literal expression (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface ICSharpLiteralExpression : IStringLiteralOwner
  {
  }
}
