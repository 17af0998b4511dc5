// Stand-in for the refactoring engine's session of pulling a parameter through the callers (the engine is not rebuilt):
// the problems at the roots of what it pulls.
using System.Collections.Generic;
using JetBrains.MelbeTra.Refactorings.Common;

namespace JetBrains.MelbeTra.Refactorings.PushPullTool
{
  public class PullParameterSession
  {
    public IList<ProblemNode> RootItems { get; } = new List<ProblemNode>();
  }
}
