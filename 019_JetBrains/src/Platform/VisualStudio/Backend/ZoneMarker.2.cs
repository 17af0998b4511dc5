/*
 * Declares that components in this namespace require the project model, document model, RD
 * framework and CLR 4 host zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.Platform.RdFramework;
using JetBrains.ProjectModel;

namespace Platform.VisualStudio.Backend
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<IProjectModelZone>
                            , IRequire<IDocumentModelZone>
                            , IRequire<IRdFrameworkZone>
                            , IRequire<ISinceClr4HostZone>
    {
    }
}
