// Stand-in for the platform's event of a project's build in a request: the request, the event and its reference in the
// request's log.
using JetBrains.Platform.BuildEvents;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public sealed class SolutionBuilderEvent : ISolutionBuilderEvent
  {
    public SolutionBuilderEvent(SolutionBuilderRequest request, BuildEventReference reference, BuildEvent buildEvent)
    {
      Request = request;
      Reference = reference;
      BuildEvent = buildEvent;
    }

    public SolutionBuilderRequest Request { get; }

    public BuildEventReference Reference { get; }

    public BuildEvent BuildEvent { get; }

    /// <summary>True when the event names a file.</summary>
    public bool CanNavigate => !string.IsNullOrEmpty(BuildEvent.FilePath);
  }
}
