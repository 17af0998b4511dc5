// Stand-in for the product's code model tree of a file, at its top: the range in the document of a range in the tree.
using JetBrains.DocumentModel;

namespace JetBrains.MelbeTra.Psi.Tree
{
  public interface IFile : ITreeNode
  {
    DocumentRange GetDocumentRange(TreeTextRange range);
  }
}
