/*
 * Declares the zones these components need: document model, Visual Studio text controls and
 * project model.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.VsIntegration.Zones;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Ide
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDocumentModelZone>, IRequire<IVsTextControlsZone>, IRequire<IProjectModelZone>
  { }
}
