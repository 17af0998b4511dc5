/*
 * Declares the NuGet, RD framework and document model zones as requirements for the components in
 * this namespace.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.Platform.RdFramework;
using JetBrains.ProjectModel.NuGet;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocumentsNuget
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<INuGetZone>,
                            IRequire<IRdFrameworkZone>,
                            IRequire<IDocumentModelZone>
  {
  }
}
