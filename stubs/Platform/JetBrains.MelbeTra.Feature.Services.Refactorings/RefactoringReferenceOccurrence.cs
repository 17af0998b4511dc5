// Stand-in for the refactoring engine's occurrence of a reference that a refactoring changes (the engine is not
// rebuilt): the reference, in its solution.
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public class RefactoringReferenceOccurrence : IOccurrence
  {
    private readonly ISolution mySolution;

    public RefactoringReferenceOccurrence(ISolution solution, IReference reference)
    {
      mySolution = solution;
      Reference = reference;
    }

    public IReference Reference { get; }

    public ISolution GetSolution() => mySolution;

    public OccurrenceType OccurrenceType => OccurrenceType.Occurrence;

    public bool IsValid => true;

    public string DumpToString() => Reference.ToString();

    public OccurrencePresentationOptions PresentationOptions { get; set; }
  }
}
