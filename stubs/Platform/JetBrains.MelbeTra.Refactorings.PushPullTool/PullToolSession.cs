// Stand-in for the refactoring engine's session of its pull tool (the engine is not rebuilt): the items at the roots of
// what it pulls.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Refactorings.PushPullTool
{
  public class PullToolSession
  {
    public IList<PullToolItem> RootItems { get; } = new List<PullToolItem>();
  }
}
