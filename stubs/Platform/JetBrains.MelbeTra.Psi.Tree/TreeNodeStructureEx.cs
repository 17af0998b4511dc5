// Stand-in for the language engine's structure of code model trees (an engine, not rebuilt): the stand-ins' trees are
// those that callers build of nodes that know their parents only, so a node has no children, siblings or tokens here; a
// node stands while it is in a file's tree; its data kept for good, its module, project, ranges and offsets those of its
// file.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Psi.Tree
{
  public static class TreeNodeStructureEx
  {
    private static readonly ConditionalWeakTable<ITreeNode, UserDataHolder> ourData = new ConditionalWeakTable<ITreeNode, UserDataHolder>();

    extension(ITreeNode node)
    {
      public ITreeNode FirstChild => null;

      public ITreeNode LastChild => null;

      public ITreeNode PrevSibling => null;

      public ITreeNode NextSibling => null;

      /// <summary>The type of the token a node is; null for a node of no token type.</summary>
      public NodeType NodeType => null;

      /// <summary>The data kept on the node for as long as it lives.</summary>
      public UserDataHolder PersistentUserData => ourData.GetValue(node, _ => new UserDataHolder());
    }

    /// <summary>Whether the node stands in a file's tree.</summary>
    public static bool IsValid(this ITreeNode node) => node?.GetContainingFile() != null;

    /// <summary>Whether the node is one of a source file's (not of a tree made up in memory).</summary>
    public static bool IsPhysical(this ITreeNode node) => node.GetSourceFile() != null;

    public static ITreeNode GetNextMeaningfulToken(this ITreeNode node) => null;

    public static ITreeNode FindTokenAt(this IFile file, DocumentOffset offset) => null;

    /// <summary>The node when it is of the type (it has no descendants here).</summary>
    public static IEnumerable<T> ThisAndDescendants<T>(this ITreeNode node) where T : class, ITreeNode =>
      node is T found ? new[] {found} : new T[0];

    public static DocumentRange GetNavigationRange(this ITreeNode node) => node.GetDocumentRange();

    public static DocumentOffset GetDocumentEndOffset(this ITreeNode node) => node.GetDocumentRange().EndOffset;

    public static int GetTreeStartOffset(this ITreeNode node) => node.GetTreeTextRange().StartOffset;

    /// <summary>The context of the node's module in its project; null for a node of no module.</summary>
    public static IModuleReferenceResolveContext GetResolveContext(this ITreeNode node) =>
      node.GetPsiModule()?.GetResolveContextEx(node.GetProject());

    public static IPsiModule GetPsiModule(this ITreeNode node) => node.GetSourceFile()?.PsiModule;

    public static IProject GetProject(this ITreeNode node) => node.GetSourceFile()?.GetProject();
  }
}
