/*
 * Declares that this namespace depends on the project model, RD framework, CLR 4 host and document
 * model zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;
using JetBrains.ProjectModel;
using JetBrains.DocumentModel;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone>,
                            IRequire<IRdFrameworkZone>,
                            IRequire<ISinceClr4HostZone>,
                            IRequire<IDocumentModelZone>
  {
  }
}
