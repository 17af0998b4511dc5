// Stand-in for the language engine's collector of the files that code cleanup runs on (an engine, not rebuilt): the
// solution, the scope and its project item, and the languages of the files.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Altering.CodeCleanup
{
  public class CodeCleanupFilesCollector
  {
    private readonly ActionScope myScope;
    private readonly HashSet<PsiLanguageType> myLanguages;

    public CodeCleanupFilesCollector(ISolution solution, ActionScope scope, IProjectItem projectItem, IEnumerable<PsiLanguageType> languages)
    {
      Solution = solution;
      myScope = scope;
      ProjectItem = projectItem;
      myLanguages = new HashSet<PsiLanguageType>(languages);
    }

    public ISolution Solution { get; }

    /// <summary>The file, folder or project of the scope; null for a selection or the whole solution.</summary>
    public IProjectItem ProjectItem { get; }

    public ActionScope GetActionScope() => myScope;

    public HashSet<PsiLanguageType> GetLanguages() => new HashSet<PsiLanguageType>(myLanguages);
  }
}
