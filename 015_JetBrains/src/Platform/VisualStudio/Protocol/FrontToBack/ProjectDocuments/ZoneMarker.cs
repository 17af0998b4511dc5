/*
 * Zone marker declaring that this namespace requires both IProjectModelZone and
 * IDocumentModelZone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;

namespace Platform.VisualStudio.Protocol.FrontToBack.ProjectDocuments
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone>, IRequire<IDocumentModelZone>
  {
  }
}
