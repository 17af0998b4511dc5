// Stand-in for the product's node of a code model tree (the code model is an engine, not rebuilt: here nothing parses
// code, so trees are only those that callers build).
namespace JetBrains.MelbeTra.Psi.Tree
{
  public interface ITreeNode
  {
    ITreeNode Parent { get; }

    string GetText();
  }
}
