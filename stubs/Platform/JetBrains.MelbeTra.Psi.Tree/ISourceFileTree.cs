// Stand-in for the language engine's file tree that parsing made of a source file (an engine, not rebuilt): its source
// file, its nodes' ranges in the document, and the trees of other languages injected in its ranges.
using JetBrains.DocumentModel;

namespace JetBrains.MelbeTra.Psi.Tree
{
  public interface ISourceFileTree : IFile
  {
    IPsiSourceFile SourceFile { get; }

    DocumentRange GetDocumentRange(ITreeNode node);

    /// <summary>The tree of the language injected over the range; null where there is none.</summary>
    IFile GetInjectedFile(PsiLanguageType language, DocumentRange range);
  }
}
