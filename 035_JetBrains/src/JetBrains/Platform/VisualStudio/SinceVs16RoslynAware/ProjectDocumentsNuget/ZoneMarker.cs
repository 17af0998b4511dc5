/*
 * Requires the NuGet and document model zones for components in this namespace.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel.NuGet;

namespace JetBrains.Platform.VisualStudio.SinceVs16RoslynAware.ProjectDocumentsNuget
{
  [ZoneMarker]
  public class ZoneMarker: IRequire<INuGetZone>, IRequire<IDocumentModelZone>
  {
  }
}
