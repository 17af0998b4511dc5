// Stand-in for the platform's owner of the open solution: the IDE that the stand-ins stand for owns it, with its windows.
using JetBrains.Application.Parts;

namespace JetBrains.ProjectModel
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class SolutionOwner : ISolutionOwner
  {
    public bool IsRealSolutionOwner => true;
  }
}
