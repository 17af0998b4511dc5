// Stand-in for the product's token of a code model tree.
namespace JetBrains.MelbeTra.Psi.Tree
{
  public interface ITokenNode : ITreeNode
  {
  }
}
