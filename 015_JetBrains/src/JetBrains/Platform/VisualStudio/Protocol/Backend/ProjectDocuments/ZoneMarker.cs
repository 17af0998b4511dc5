using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectDocuments
{
  /// <summary>
  /// Components here load only when both the project model and document model zones are active.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone>, IRequire<IDocumentModelZone> {}
}
