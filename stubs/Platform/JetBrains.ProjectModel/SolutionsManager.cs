// Stand-in for the platform's manager of the solutions that the shell opens (the host's; the parts only hand it on):
// the solutions open, which the host adds and removes.
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel
{
  public class SolutionsManager
  {
    public ListEvents<ISolution> Solutions { get; } = new ListEvents<ISolution>("SolutionsManager.Solutions");
  }
}
