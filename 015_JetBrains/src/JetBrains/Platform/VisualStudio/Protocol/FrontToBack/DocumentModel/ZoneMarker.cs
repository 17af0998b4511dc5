/*
 * Zone marker that makes this namespace require the document model zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.DocumentModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDocumentModelZone>
  {
  }
}
