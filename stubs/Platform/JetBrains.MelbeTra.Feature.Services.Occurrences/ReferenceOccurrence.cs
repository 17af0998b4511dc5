// Stand-in for the product's occurrence of a reference in code to a declared element.
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  /// <summary>
  /// Validity comes from the reference; solution and dumped text from the target element.
  /// </summary>
  public class ReferenceOccurrence : IOccurrence
  {
    private readonly IReference myReference;

    public ReferenceOccurrence(IReference reference, IDeclaredElement target, OccurrenceType occurrenceType)
    {
      myReference = reference;
      Target = target;
      OccurrenceType = occurrenceType;
    }

    public IDeclaredElement Target { get; }

    public OccurrenceType OccurrenceType { get; }

    public bool IsValid => myReference.IsValid();

    public OccurrencePresentationOptions PresentationOptions { get; set; }

    public ISolution GetSolution() => Target.GetSolution();

    public string DumpToString() => Target.ShortName;
  }
}
