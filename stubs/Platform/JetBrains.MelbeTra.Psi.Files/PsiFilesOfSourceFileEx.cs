// Stand-in for the language engine's trees of a source file over a range (an engine, not rebuilt): the tree attached to
// the file, when its language is the one asked for (any for the known language) and it covers the range (any, for none).
using System.Collections.Generic;
using System.Reflection;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Files
{
  public static class PsiFilesOfSourceFileEx
  {
    public static IReadOnlyCollection<IFile> GetPsiFiles<TLanguage>(this IPsiFiles files, IPsiSourceFile sourceFile, DocumentRange range,
      PsiLanguageCategories categories) where TLanguage : PsiLanguageType
    {
      var tree = PsiSourceFileTreesEx.GetAttachedTree(sourceFile);
      if (tree == null)
        return new IFile[0];
      var language = (PsiLanguageType) typeof(TLanguage).GetField("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
      if (language != null && !(language is KnownLanguage) && !tree.Language.IsLanguage(language))
        return new IFile[0];
      var treeRange = tree.GetDocumentRange();
      return treeRange.IsValid() && range.IsValid() && treeRange.Document == range.Document && treeRange.Contains(ref range)
        ? new[] {tree}
        : new IFile[0];
    }

    /// <summary>The tree attached to the file, whatever range it covers.</summary>
    public static IReadOnlyCollection<IFile> GetPsiFiles<TLanguage>(this IPsiFiles files, IPsiSourceFile sourceFile,
      PsiLanguageCategories categories) where TLanguage : PsiLanguageType =>
      files.GetPsiFiles<TLanguage>(sourceFile, PsiSourceFileTreesEx.GetAttachedTree(sourceFile)?.GetDocumentRange() ?? DocumentRange.InvalidRange, categories);
  }
}
