// Stand-in for the IDE's UI automation model of a usage (the protocol model is not rebuilt): the occurrence it stands
// for, found in a solution; none in another solution.
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.ProjectModel;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeUsageElement
  {
    private readonly IOccurrence myOccurrence;

    public BeUsageElement(IOccurrence occurrence)
    {
      myOccurrence = occurrence;
    }

    public IOccurrence GetOccurrence(ISolution solution) => ReferenceEquals(myOccurrence.GetSolution(), solution) ? myOccurrence : null;
  }
}
