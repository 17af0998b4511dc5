// Stand-in for the incremental builder's message in a project's build log: its text and how it reads.
namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  public class ProjectBuildLogMessage
  {
    public ProjectBuildLogMessage(ProjectBuildLogMessageKind kind, string text)
    {
      Kind = kind;
      Text = text;
    }

    public ProjectBuildLogMessageKind Kind { get; }

    public string Text { get; }
  }
}
