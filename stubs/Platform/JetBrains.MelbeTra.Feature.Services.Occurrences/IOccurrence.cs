// Stand-in for the product's search result (an occurrence) that its result browsers list.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public interface IOccurrence
  {
    ISolution GetSolution();
    OccurrenceType OccurrenceType { get; }
    bool IsValid { get; }
    string DumpToString();
    OccurrencePresentationOptions PresentationOptions { get; set; }
  }
}
