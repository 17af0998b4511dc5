/*
 * Zone marker stating that this namespace needs the VS text controls, RD framework and project
 * model zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;
using JetBrains.ProjectModel;
using JetBrains.VsIntegration.Zones;

namespace JetBrains.Platform.VisualStudio.SinceVs16.TextControl.TextControlComponents
{
  [ZoneMarker]
  // MelbeTra disable once UnusedMember.Global
  public class ZoneMarker : IRequire<IVsTextControlsZone>, IRequire<IRdFrameworkZone>, IRequire<IProjectModelZone>
  {
  }
}
