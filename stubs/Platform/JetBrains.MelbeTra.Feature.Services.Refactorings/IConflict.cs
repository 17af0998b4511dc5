// Stand-in for the refactoring engine's conflict of a refactoring with the code (the engine, which finds them, is not
// rebuilt): how severe it is, and what it is.
namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public interface IConflict
  {
    ConflictSeverity Severity { get; }

    string Description { get; }
  }
}
