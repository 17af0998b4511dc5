// Stand-in for the language engine's host of the bulb menu (an engine's menu, not rebuilt).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Intentions.Bulbs
{
  [SolutionComponent]
  public class BulbMenuComponent
  {
  }
}
