// Stand-in for the refactoring engine's item of its pull tool (the engine is not rebuilt): its presentation.
using JetBrains.MelbeTra.Refactorings.Common;

namespace JetBrains.MelbeTra.Refactorings.PushPullTool
{
  public class PullToolItem
  {
    public PullToolItem(ProblemNodePresentation presentation)
    {
      Presentation = presentation;
    }

    public ProblemNodePresentation Presentation { get; }
  }
}
