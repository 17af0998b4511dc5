/*
 * Declares that code in this namespace depends on the document model, project model, Visual Studio
 * text controls and Rd framework zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.Platform.RdFramework;
using JetBrains.VsIntegration.Zones;


namespace JetBrains.Platform.VisualStudio.SinceVs16.IDE
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDocumentModelZone>,
                            IRequire<IProjectModelZone>,
                            IRequire<IVsTextControlsZone>,
                            IRequire<IRdFrameworkZone>
  {
  }
}
