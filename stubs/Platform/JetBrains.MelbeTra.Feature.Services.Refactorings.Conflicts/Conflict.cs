// Stand-in for the refactorings engine's conflict (the engine is not rebuilt): its description and severity, and the
// node it is about.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings.Conflicts
{
  public class Conflict : IConflict
  {
    private Conflict(ITreeNode node, string description, ConflictSeverity severity)
    {
      Node = node;
      Description = description;
      Severity = severity;
    }

    public ITreeNode Node { get; }

    public string Description { get; }

    public ConflictSeverity Severity { get; }

    public static Conflict Create(string description, ConflictSeverity severity) => new Conflict(null, description, severity);

    public static Conflict Create(ITreeNode node, string description, ConflictSeverity severity, ConflictType type) =>
      new Conflict(node, description, severity);
  }
}
