/*
 * Requires the Visual Studio text controls and Rd framework zones for components in this
 * namespace.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;
using JetBrains.VsIntegration.Zones;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Platform.VisualStudio.SinceVs16RoslynAware.TextControl
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IVsTextControlsZone>, IRequire<IRdFrameworkZone>
  {
  }
}
