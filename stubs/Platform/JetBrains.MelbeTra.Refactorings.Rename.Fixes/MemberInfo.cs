// Stand-in for the rename refactoring's information of a member to rename (the refactoring engine is not rebuilt): its new
// name, and whether it is renamed; an occurrence of the member in its solution, as the bulk rename lists it.
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Refactorings.Rename.Fixes
{
  public class MemberInfo : IOccurrence
  {
    private readonly ISolution mySolution;

    public MemberInfo(string newName)
    {
      NewName = newName;
    }

    public MemberInfo(ISolution solution, string newName) : this(newName)
    {
      mySolution = solution;
    }

    public string NewName { get; }

    /// <summary>Whether the rename renames it.</summary>
    public bool Included { get; set; } = true;

    public ISolution GetSolution() => mySolution;

    public OccurrenceType OccurrenceType => OccurrenceType.Occurrence;

    public bool IsValid => true;

    public string DumpToString() => NewName;

    public OccurrencePresentationOptions PresentationOptions { get; set; }
  }
}
