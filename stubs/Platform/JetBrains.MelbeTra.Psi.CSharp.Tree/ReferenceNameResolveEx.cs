// Stand-in for the product's resolve of C#'s reference names (the code model is an engine, not rebuilt): the length of a
// name's text; a name made in a sandbox resolves in the context of a file (kept here, as nothing resolves); its
// reference, resolving to nothing.
using System.Runtime.CompilerServices;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public static class ReferenceNameResolveEx
  {
    private static readonly ConditionalWeakTable<ITreeNode, IFile> ourSandBoxContexts = new ConditionalWeakTable<ITreeNode, IFile>();

    public static int GetTextLength(this IReferenceName name) => name.GetText()?.Length ?? 0;

    public static void SetResolveContextForSandBox(this ITreeNode node, IFile context, SandBoxContextType type)
    {
      ourSandBoxContexts.Remove(node);
      ourSandBoxContexts.Add(node, context);
    }

    extension(IReferenceName name)
    {
      public ReferenceNameReference Reference => new ReferenceNameReference(name);
    }

    /// <summary>The reference of a name: nothing here resolves.</summary>
    public sealed class ReferenceNameReference
    {
      internal ReferenceNameReference(IReferenceName name) => Name = name;

      public IReferenceName Name { get; }

      public ReferenceResolveResult Resolve() => new ReferenceResolveResult(null);
    }

    /// <summary>The outcome of a resolve: the element resolved to, or null.</summary>
    public sealed class ReferenceResolveResult
    {
      internal ReferenceResolveResult(IDeclaredElement element) => DeclaredElement = element;

      public IDeclaredElement DeclaredElement { get; }
    }
  }
}
