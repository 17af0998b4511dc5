// Stand-in for the structural search engine's pattern that the user keeps, with the severity its matches are highlighted
// with; two are equal when their patterns and severities are.
using JetBrains.MelbeTra.Feature.Services.Daemon;

namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch
{
  public class CustomPattern : ICustomPattern
  {
    public CustomPattern(IStructuralSearchPattern pattern, Severity severity)
    {
      Pattern = pattern;
      Severity = severity;
    }

    public IStructuralSearchPattern Pattern { get; set; }

    public Severity Severity { get; set; }

    public override bool Equals(object obj) => obj is CustomPattern other && Equals(Pattern, other.Pattern) && Severity == other.Severity;

    public override int GetHashCode() => Pattern?.GetHashCode() ?? 0;
  }
}
