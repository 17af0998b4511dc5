// Stand-in for the platform's provider of the zones that a solution's container has when no real solution is open.
using System.Collections.Generic;

namespace JetBrains.ProjectModel
{
  public interface IFakeSolutionZoneProvider
  {
    IEnumerable<FakeSolutionZoneFilter> Zones { get; }
  }
}
