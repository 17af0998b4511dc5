// Stand-in for the platform's diagnostic of a game engine's blueprints, which the backend leaves out.
using JetBrains.ProjectModel.Features.Diagnostics;

namespace JetBrains.ProjectModel.ProjectsHost.Diagnostic
{
  public interface IUnrealBlueprintDiagnostic : IDiagnostic
  {
  }
}
