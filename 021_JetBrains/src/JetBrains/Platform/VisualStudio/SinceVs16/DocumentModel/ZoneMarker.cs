/*
 * Declares that code in this namespace depends on the document model and Rd framework zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.DocumentModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDocumentModelZone>,
                            IRequire<IRdFrameworkZone>
  {
  }
}
