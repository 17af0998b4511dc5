// Stand-in for the structural search engine's match of a pattern (the engine is not rebuilt): the node matched and its
// range in the document.
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch
{
  public interface IStructuralMatchResult
  {
    ITreeNode MatchedElement { get; }

    DocumentRange GetDocumentRange();
  }
}
