/*
 * Zone marker declaring that this namespace requires IDocumentModelZone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;

namespace Platform.VisualStudio.Protocol.BackToFront.DocumentModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDocumentModelZone>
  {
  }
}
