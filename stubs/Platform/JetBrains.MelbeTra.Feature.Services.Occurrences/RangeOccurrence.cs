// Stand-in for the product's occurrence at a range of a source file: its file, its project file, the type member it lies
// in and its text.
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public abstract class RangeOccurrence : IOccurrence
  {
    public abstract ISolution GetSolution();
    public abstract OccurrenceType OccurrenceType { get; }
    public abstract bool IsValid { get; }
    public abstract string DumpToString();
    public OccurrencePresentationOptions PresentationOptions { get; set; }

    /// <summary>The source file; null when it has gone.</summary>
    public abstract IPsiSourceFile SourceFile { get; }

    /// <summary>The project file of the source file; null for none.</summary>
    public IProjectFile GetProjectFile() => SourceFile?.ToProjectFile();

    /// <summary>The type member the occurrence lies in; null for none.</summary>
    public abstract IDeclaredElementEnvoy GetTypeMember();

    /// <summary>The text of the occurrence's range.</summary>
    public abstract string GetText();
  }
}
