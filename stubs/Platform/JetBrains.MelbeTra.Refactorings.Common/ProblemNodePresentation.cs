// Stand-in for the refactoring engine's presentation of a node of a problem a refactoring found (the engine is not
// rebuilt).
namespace JetBrains.MelbeTra.Refactorings.Common
{
  public class ProblemNodePresentation
  {
  }
}
