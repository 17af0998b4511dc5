// Stand-in for the product's search of the code that source files use from other modules (the language engine, not
// rebuilt): the source files of project items are those of their files; the references in the files are those the
// engine resolves in their trees, and the stand-ins' trees hold none, so a search hands its consumer no result.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ReferencedCode
{
  [SolutionComponent]
  public class ReferencedCodeSearcher
  {
    public static ReferencedCodeSearcher GetInstance(ISolution solution) => solution.GetComponent<ReferencedCodeSearcher>();

    /// <summary>The source files of the items' files, those in folders (and projects) included.</summary>
    public IEnumerable<IPsiSourceFile> ConvertToSourceFiles(IEnumerable<IProjectItem> items)
    {
      var collector = new FilesCollector();
      foreach (var item in items)
        item.Accept(collector);
      return collector.Files.Select(file => file.ToSourceFile()).Where(sourceFile => sourceFile != null).Distinct();
    }

    /// <summary>Hands the consumer a result of each use of another module's code in the files; the flags choose the kinds of
    /// use and are for reading only.</summary>
    public void ConsumeReferencedCodeUsages<TResult>(ICollection<IPsiSourceFile> sourceFiles, IFindResultConsumer<TResult> consumer,
      IProgressIndicator progress, bool searchInLibraries, bool includeQuickFixes, bool includeRewritings)
    {
    }

    private sealed class FilesCollector : RecursiveProjectVisitor
    {
      public readonly List<IProjectFile> Files = new List<IProjectFile>();

      public override void VisitProjectFile(IProjectFile projectFile) => Files.Add(projectFile);
    }
  }
}
