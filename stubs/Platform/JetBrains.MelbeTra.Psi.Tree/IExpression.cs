// Stand-in for the product's expression in a code model tree.
namespace JetBrains.MelbeTra.Psi.Tree
{
  public interface IExpression : ITreeNode
  {
  }
}
