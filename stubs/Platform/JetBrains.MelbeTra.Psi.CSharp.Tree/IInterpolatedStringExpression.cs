// Stand-in for the language engine's C# interpolated string (an engine, not rebuilt): trivial when it has no holes.
namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface IInterpolatedStringExpression : IStringLiteralOwner
  {
    bool IsTrivial();
  }
}
