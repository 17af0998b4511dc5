/*
 * Zone marker requiring the document model zone and the project model zone.
 */
using JetBrains.DocumentModel;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments
{
  [ZoneMarker]
  public class ZoneMarker: IRequire<IDocumentModelZone>, IRequire<IProjectModelZone>
  {
  }

}
