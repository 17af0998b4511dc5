// Stand-in for the refactoring engine's presentation of a call that a pulled parameter goes through (the engine is not
// rebuilt).
namespace JetBrains.MelbeTra.Refactorings.Common
{
  public class CallPresentation : ProblemNodePresentation
  {
    public CallPresentation(ProblemNode problemNode) : base(problemNode)
    {
    }
  }
}
