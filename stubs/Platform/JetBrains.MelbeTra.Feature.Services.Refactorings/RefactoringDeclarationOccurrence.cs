// Stand-in for the refactoring engine's occurrence of a declaration that a refactoring changes (the engine is not
// rebuilt): the declaration, in its solution.
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public class RefactoringDeclarationOccurrence : IOccurrence
  {
    private readonly ISolution mySolution;

    public RefactoringDeclarationOccurrence(ISolution solution, IDeclaration declaration)
    {
      mySolution = solution;
      Declaration = declaration;
    }

    public IDeclaration Declaration { get; }

    public ISolution GetSolution() => mySolution;

    public OccurrenceType OccurrenceType => OccurrenceType.Occurrence;

    public bool IsValid => true;

    public string DumpToString() => Declaration.ToString();

    public OccurrencePresentationOptions PresentationOptions { get; set; }
  }
}
