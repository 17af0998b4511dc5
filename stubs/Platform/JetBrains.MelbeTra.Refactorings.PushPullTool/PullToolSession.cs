// Stand-in for the refactoring engine's session of its pull tool (the engine is not rebuilt): the items at the roots of
// what it pulls.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Refactorings.PushPullTool
{
  public class PullToolSession
  {
    /// <summary>The session's name, the title of the tab that shows it.</summary>
    public string Name { get; set; }

    public IList<PullToolItem> RootItems { get; } = new List<PullToolItem>();
  }
}
