/*
 * Declares the zones that code in this namespace depends on: internal visibility, document model,
 * project model, Visual Studio text controls and the Rd framework.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.Platform.RdFramework;
using JetBrains.VsIntegration.Zones;


namespace JetBrains.Platform.VisualStudio.SinceVs16.IDE.Internal
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>,
                            IRequire<IDocumentModelZone>,
                            IRequire<IProjectModelZone>,
                            IRequire<IVsTextControlsZone>,
                            IRequire<IRdFrameworkZone>
  {
  }
}
