/*
 * Requires the Visual Studio 16+ front end, Roslyn-aware and Rd framework zones for components in
 * this namespace.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.SinceVs16.Zones;
using JetBrains.Platform.VisualStudio.SinceVs14.Zones;
using JetBrains.ProjectModel;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Platform.VisualStudio.SinceVs16RoslynAware
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ISinceVs16FrontEnvZone>,
    IRequire<IRoslynAwareZone>,
    IRequire<IRdFrameworkZone>
  {
  }
}
