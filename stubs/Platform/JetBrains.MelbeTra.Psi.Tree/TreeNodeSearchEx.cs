// Stand-in for the language engine's search in a code model tree (an engine, not rebuilt: the stand-ins' trees are built
// by callers, with no children to search and no references): a node's ancestor of a kind, the node at a range (the file,
// where its range holds the range), a range of the document in the file's text, the references there (none), a node's
// language (none the engine knows), its code model services and solution (its source file's).
using System.Collections.Generic;
using System.Linq;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Tree
{
  public static class TreeNodeSearchEx
  {
    public static T GetContainingNode<T>(this ITreeNode node, bool returnThis) where T : class, ITreeNode
    {
      for (var current = returnThis ? node : node?.Parent; current != null; current = current.Parent)
        if (current is T found)
          return found;
      return null;
    }

    public static ITreeNode FindNodeAt(this IFile file, DocumentRange range)
    {
      var fileRange = file.GetDocumentRange();
      return fileRange.IsValid() && fileRange.Document == range.Document && fileRange.Contains(ref range) ? file : null;
    }

    public static TreeTextRange Translate(this IFile file, DocumentRange range)
    {
      var fileRange = file.GetDocumentRange();
      return fileRange.IsValid() && range.IsValid()
        ? new TreeTextRange(range.TextRange.StartOffset - fileRange.TextRange.StartOffset, range.TextRange.EndOffset - fileRange.TextRange.StartOffset)
        : TreeTextRange.InvalidRange;
    }

    public static IList<IReference> FindReferencesAt(this IFile file, TreeTextRange range) => new IReference[0];

    public static ISolution GetSolution(this ITreeNode node) => node.GetSourceFile()?.GetSolution();

    public static IPsiServices GetPsiServices(this ITreeNode node) => node.GetSolution()?.GetPsiServices();

    extension(ITreeNode node)
    {
      public PsiLanguageType Language => PsiLanguageType.Unknown;
    }
  }
}
