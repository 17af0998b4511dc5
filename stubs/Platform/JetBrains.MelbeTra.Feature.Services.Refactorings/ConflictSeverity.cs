// Stand-in for the refactorings engine's severities of a conflict.
namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public enum ConflictSeverity
  {
    WARNING,
    ERROR
  }
}
