// Stand-in for the language engine's collector of the bulb's items at the caret (an engine, not rebuilt).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Intentions.Bulbs
{
  [SolutionComponent]
  public class BulbItems
  {
  }
}
