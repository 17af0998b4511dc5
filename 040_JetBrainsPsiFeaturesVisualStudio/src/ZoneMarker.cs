/*
 * Makes components in this namespace require the JustVs10 front-end environment, Visual Studio
 * text controls and Rd framework zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.VisualStudio.JustVs10.Zones;
using JetBrains.VsIntegration.Zones;

namespace JetBrains.PsiFeatures.VisualStudio.JustVs10
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IJustVs10FrontEnvZone>, IRequire<IVsTextControlsZone>,
    IRequire<IRdFrameworkZone>
  {
  }
}
