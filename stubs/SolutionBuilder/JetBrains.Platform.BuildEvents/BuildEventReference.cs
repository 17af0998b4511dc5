// Stand-in for the platform's reference to an event in a build's log: where it is logged, its project and kind, and a
// message that replaces the logged one.
namespace JetBrains.Platform.BuildEvents
{
  public class BuildEventReference
  {
    public BuildEventReference(long offset, int projectId, BuildEventKind kind, string customMessage = null)
    {
      Offset = offset;
      ProjectId = projectId;
      Kind = kind;
      CustomMessage = customMessage;
    }

    public long Offset { get; }

    public int ProjectId { get; }

    public BuildEventKind Kind { get; }

    public string CustomMessage { get; }
  }
}
