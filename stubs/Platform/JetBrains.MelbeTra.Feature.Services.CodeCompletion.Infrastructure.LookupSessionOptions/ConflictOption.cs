// Stand-in for the completion engine's note of a conflict under a lookup's list, with its severity.
using JetBrains.MelbeTra.Feature.Services.Refactorings;

namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.LookupSessionOptions
{
  public class ConflictOption : ILookupOption
  {
    public ConflictOption(string text, ConflictSeverity severity)
    {
      Text = text;
      Severity = severity;
    }

    public string Text { get; }

    public ConflictSeverity Severity { get; }
  }
}
