// Stand-in for the platform's kinds of attention that a diagnostic of the project model needs.
namespace JetBrains.ProjectModel.Features.Diagnostics
{
  public enum DiagnosticAttentionKind
  {
    Verbose,
    Info,
    Warning,
    Error
  }
}
