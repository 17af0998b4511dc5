// Stand-in for the refactoring engine's presentation of a fix that changes a caller's signature (the engine is not
// rebuilt).
using JetBrains.MelbeTra.Refactorings.Common;

namespace JetBrains.MelbeTra.Refactorings.PushPullTool.Fixes
{
  public class ChangeSignatureFixPresentation : FixPresentation
  {
    public ChangeSignatureFixPresentation(FixNode node, ProblemNodePresentation callPresentation) : base(node, callPresentation)
    {
    }
  }
}
