// Stand-in for the language engine's source file and document range of a code model node (an engine, not rebuilt):
// those of its file's tree when the file knows them, as a file that parsing made does (the stand-ins' trees are built by
// callers, which give them); none otherwise.
using JetBrains.DocumentModel;

namespace JetBrains.MelbeTra.Psi.Tree
{
  public static class TreeNodeSourceEx
  {
    public static IPsiSourceFile GetSourceFile(this ITreeNode node) => (node.GetContainingFile() as ISourceFileTree)?.SourceFile;

    public static DocumentRange GetDocumentRange(this ITreeNode node) =>
      (node.GetContainingFile() as ISourceFileTree)?.GetDocumentRange(node) ?? DocumentRange.InvalidRange;
  }
}
