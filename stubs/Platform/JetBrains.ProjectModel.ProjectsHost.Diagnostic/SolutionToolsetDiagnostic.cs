// Stand-in for the platform's diagnostics of the solution's toolset: the .NET SDK that the solution asks for is not
// supported.
using JetBrains.ProjectModel.Features.Diagnostics;

namespace JetBrains.ProjectModel.ProjectsHost.Diagnostic
{
  public static class SolutionToolsetDiagnostic
  {
    public class UnsupportedDotNetSdkDiagnostic : IDiagnostic
    {
      public UnsupportedDotNetSdkDiagnostic(string presentableText)
      {
        PresentableText = presentableText;
      }

      public string Title => "Unsupported .NET SDK";

      public string PresentableText { get; }

      public DiagnosticAttentionKind AttentionKind => DiagnosticAttentionKind.Warning;
    }
  }
}
