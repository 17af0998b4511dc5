// Stand-in for the product's occurrence of a declared element itself (not of a reference to it).
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public class DeclaredElementOccurrence : IOccurrence
  {
    public DeclaredElementOccurrence(IDeclaredElement element, OccurrenceType occurrenceType)
    {
      DisplayElement = element;
      OccurrenceType = occurrenceType;
    }

    public IDeclaredElement DisplayElement { get; }

    public OccurrenceType OccurrenceType { get; }

    public bool IsValid => DisplayElement.IsValid();

    public OccurrencePresentationOptions PresentationOptions { get; set; }

    public ISolution GetSolution() => DisplayElement.GetSolution();

    public string DumpToString() => DisplayElement.ShortName;
  }
}
