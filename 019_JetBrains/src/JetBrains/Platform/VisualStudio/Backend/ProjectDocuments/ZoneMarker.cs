/*
 * Marks this namespace's components as requiring the project model, document model, Rd framework
 * and CLR 4 host zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.Platform.RdFramework;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments
{
    [ZoneMarker]
    public class ZoneMarker: IRequire<IProjectModelZone>
    ,   IRequire<IDocumentModelZone>
    ,   IRequire<IRdFrameworkZone>
    ,   IRequire<ISinceClr4HostZone>
    {
    }
}
