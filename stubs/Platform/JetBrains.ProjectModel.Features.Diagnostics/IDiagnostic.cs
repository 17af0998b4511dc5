// Stand-in for the platform's diagnostic of loading the project model: its title, text and how much attention it needs.
namespace JetBrains.ProjectModel.Features.Diagnostics
{
  public interface IDiagnostic
  {
    string Title { get; }

    string PresentableText { get; }

    DiagnosticAttentionKind AttentionKind { get; }
  }
}
