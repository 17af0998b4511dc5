/*
 * Declares that components in this namespace require the IRdFrameworkZone, ISinceClr4HostZone and
 * IDocumentModelZone zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.Platform.RdFramework;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IRdFrameworkZone>, IRequire<ISinceClr4HostZone>, IRequire<IDocumentModelZone>
  {
  }
}
