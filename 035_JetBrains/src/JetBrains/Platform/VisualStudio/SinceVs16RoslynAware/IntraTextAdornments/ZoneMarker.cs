/*
 * Lists five zones required by components in this namespace: the Visual Studio 16+ front end,
 * Roslyn awareness, the project model, the Rd framework and the Visual Studio text controls.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;
using JetBrains.VsIntegration.TextControl.IntraTextAdornments;
using JetBrains.VsIntegration.Zones;
using JetBrains.Platform.VisualStudio.SinceVs16.Zones;
using JetBrains.Platform.VisualStudio.SinceVs14.Zones;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Platform.VisualStudio.SinceVs16RoslynAware.IntraTextAdornments
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ISinceVs16FrontEnvZone>,
    IRequire<IRoslynAwareZone>,
    IRequire<IProjectModelZone>,
    IRequire<IRdFrameworkZone>,
    IRequire<IVsTextControlsZone>
  {
  }
}
