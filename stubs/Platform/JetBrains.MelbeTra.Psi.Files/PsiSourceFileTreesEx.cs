// Stand-in for the language engine's trees of a source file (an engine, not rebuilt): the tree that parsing made of it
// (the stand-ins' trees are attached by the callers that build them), and the tree of a language injected over a range
// of it.
using System.Reflection;
using System.Runtime.CompilerServices;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Files
{
  public static class PsiSourceFileTreesEx
  {
    private static readonly ConditionalWeakTable<IPsiSourceFile, ISourceFileTree> ourTrees = new ConditionalWeakTable<IPsiSourceFile, ISourceFileTree>();

    /// <summary>The source file's tree is the one given from now on.</summary>
    public static void AttachTree(IPsiSourceFile sourceFile, ISourceFileTree tree)
    {
      ourTrees.Remove(sourceFile);
      ourTrees.Add(sourceFile, tree);
    }

    /// <summary>The tree attached to the source file; null where none is.</summary>
    public static ISourceFileTree GetAttachedTree(IPsiSourceFile sourceFile) => ourTrees.TryGetValue(sourceFile, out var tree) ? tree : null;

    /// <summary>The tree of the language (its kind's Instance) over the range; null where none is injected.</summary>
    public static IFile GetPsiFile<TLanguage>(this IPsiSourceFile sourceFile, DocumentRange range) where TLanguage : PsiLanguageType
    {
      var language = (PsiLanguageType) typeof(TLanguage).GetField("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
      return language != null && ourTrees.TryGetValue(sourceFile, out var tree) ? tree.GetInjectedFile(language, range) : null;
    }
  }
}
