/*
 * Marks this namespace's components as needing the project-model and RD framework zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.SinceVs16.ProjectModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone>, IRequire<IRdFrameworkZone>
  {
    
  }
}
