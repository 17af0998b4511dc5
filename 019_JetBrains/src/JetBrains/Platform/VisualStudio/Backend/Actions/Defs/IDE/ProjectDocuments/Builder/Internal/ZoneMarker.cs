/*
 * Marks this namespace as requiring the internal visibility, document model and project model
 * zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.ProjectDocuments.Builder.Internal
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>, IRequire<IDocumentModelZone>, IRequire<IProjectModelZone>
  {
  }
}
