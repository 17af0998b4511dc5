// Stand-in for the rename refactoring's occurrence of a renamed name in text (the engine, which finds them, is not
// rebuilt): the solution and the text it was found in.
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public class TextOccurrenceRenameMarker : IOccurrence
  {
    private readonly ISolution mySolution;
    private readonly string myText;

    public TextOccurrenceRenameMarker(ISolution solution, string text)
    {
      mySolution = solution;
      myText = text;
    }

    public ISolution GetSolution() => mySolution;

    public OccurrenceType OccurrenceType => OccurrenceType.Occurrence;

    public bool IsValid => true;

    public string DumpToString() => myText;

    public OccurrencePresentationOptions PresentationOptions { get; set; }

    /// <summary>Whether the rename changes this occurrence too.</summary>
    public bool Included { get; set; } = true;
  }
}
