// Stand-in for the platform's reader of a build's log of events.
using JetBrains.Platform.BuildEvents;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public interface IBuildSessionLoader
  {
    /// <summary>The event logged at the offset.</summary>
    BuildEvent LoadEvent(long offset);
  }
}
