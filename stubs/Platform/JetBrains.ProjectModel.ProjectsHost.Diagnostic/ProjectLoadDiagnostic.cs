// Stand-in for the platform's diagnostic of loading one project: the project's mark with the title and text.
using JetBrains.ProjectModel.Features.Diagnostics;

namespace JetBrains.ProjectModel.ProjectsHost.Diagnostic
{
  public class ProjectLoadDiagnostic : IDiagnostic
  {
    public ProjectLoadDiagnostic(IProjectMark projectMark, string title, string presentableText, DiagnosticAttentionKind attentionKind)
    {
      ProjectMark = projectMark;
      Title = title;
      PresentableText = presentableText;
      AttentionKind = attentionKind;
    }

    public IProjectMark ProjectMark { get; }

    public string Title { get; }

    public string PresentableText { get; }

    public DiagnosticAttentionKind AttentionKind { get; }
  }
}
