// Stand-in for the refactorings engine's kinds of conflicts.
namespace JetBrains.MelbeTra.Feature.Services.Refactorings.Conflicts
{
  public enum ConflictType
  {
    VALIDATION
  }
}
