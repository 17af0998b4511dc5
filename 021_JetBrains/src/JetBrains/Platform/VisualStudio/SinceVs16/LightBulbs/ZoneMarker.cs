using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;
using JetBrains.VsIntegration.Zones;
using JetBrains.Platform.RdFramework;


namespace JetBrains.Platform.VisualStudio.SinceVs16.LightBulbs
{
  /// <summary>
  /// Quick-action parts need text controls, the project model and the Rd framework.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<IVsTextControlsZone>,
                            IRequire<IProjectModelZone>,
                            IRequire<IRdFrameworkZone>
  {
  }
}
