/*
 * Zone marker declaring that this namespace's components require the CLR 4 host, project model,
 * document model, Rd framework and internal visibility zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.Platform.RdFramework;
using JetBrains.ProjectModel;

namespace Platform.VisualStudio.Backend.Internal
{
  [ZoneMarker]
  // MelbeTra disable once UnusedType.Global
  public class ZoneMarker : IRequire<ISinceClr4HostZone>, IRequire<IProjectModelZone>, IRequire<IDocumentModelZone>,
    IRequire<IRdFrameworkZone>, IRequire<IInternalVisibilityZone>
  {
  }
}
