// Stand-in for the language engine's node of a tree that stands where the parser found an error.
namespace JetBrains.MelbeTra.Psi.Tree
{
  public interface IErrorElement : ITreeNode
  {
  }
}
