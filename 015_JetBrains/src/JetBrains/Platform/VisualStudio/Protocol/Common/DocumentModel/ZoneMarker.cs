/*
 * Marks this namespace's components as available only when the document model zone is active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.DocumentModel
{
  [ZoneMarker]
  // MelbeTra disable once UnusedType.Global
  public class ZoneMarker : IRequire<IDocumentModelZone>
  {
  }
}
