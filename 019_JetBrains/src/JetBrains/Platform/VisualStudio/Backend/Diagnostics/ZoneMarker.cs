/*
 * Makes components in this namespace active only when the project-model, rd framework, CLR 4 host
 * and document-model zones are all active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.Platform.RdFramework;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Backend.Diagnostics
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone>, IRequire<IRdFrameworkZone>, IRequire<ISinceClr4HostZone>, IRequire<IDocumentModelZone>;
}
