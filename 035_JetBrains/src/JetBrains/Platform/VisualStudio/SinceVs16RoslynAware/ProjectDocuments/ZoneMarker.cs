/*
 * Requires the document model and project model zones for components in this namespace.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.SinceVs16RoslynAware.ProjectDocuments
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDocumentModelZone>, IRequire<IProjectModelZone>
  {
  }
}
