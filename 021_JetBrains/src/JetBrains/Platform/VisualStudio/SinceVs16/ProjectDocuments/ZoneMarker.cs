/*
 * Declares that code in this namespace depends on the document model, project model and Rd
 * framework zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.ProjectDocuments
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDocumentModelZone>
                          , IRequire<IProjectModelZone>
                          , IRequire<IRdFrameworkZone>
  {
  }
}
