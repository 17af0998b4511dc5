/*
 * Zone marker declaring that this namespace requires the document model zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel
{
  [ZoneMarker]
  public class ZoneMarker: IRequire<IDocumentModelZone>
  {
  }

}
