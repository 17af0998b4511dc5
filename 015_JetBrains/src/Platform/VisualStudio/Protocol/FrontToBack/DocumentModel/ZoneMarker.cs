/*
 * Zone marker declaring that this namespace requires IDocumentModelZone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;

namespace Platform.VisualStudio.Protocol.FrontToBack.DocumentModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDocumentModelZone>
  {
  }
}
