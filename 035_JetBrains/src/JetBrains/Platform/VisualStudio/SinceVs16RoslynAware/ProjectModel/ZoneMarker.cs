/*
 * Requires only the project model zone for components in this namespace.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.SinceVs16RoslynAware.ProjectModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone>
  {
  }
}
