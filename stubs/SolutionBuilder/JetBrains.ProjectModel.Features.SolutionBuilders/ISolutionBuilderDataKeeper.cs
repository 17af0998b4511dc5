// Stand-in for the platform's keeper of the last build's data: its request and the events it logged.
using System.Collections.Generic;
using JetBrains.Platform.BuildEvents;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public interface ISolutionBuilderDataKeeper
  {
    /// <summary>The last request run, or null.</summary>
    SolutionBuilderRequest LastRequest { get; }

    /// <summary>The events that the last request logged.</summary>
    IList<BuildEventReference> LastRequestEvents { get; }
  }
}
