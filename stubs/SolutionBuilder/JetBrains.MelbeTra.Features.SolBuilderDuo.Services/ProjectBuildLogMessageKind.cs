// Stand-in for the incremental builder's kinds of messages in a project's build log.
namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  public enum ProjectBuildLogMessageKind
  {
    Info,
    Succeeded,
    Warning,
    Error
  }
}
