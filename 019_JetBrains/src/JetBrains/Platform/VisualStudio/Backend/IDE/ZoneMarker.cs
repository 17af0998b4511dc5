/*
 * Zone marker for this namespace that declares, through IRequire, four zones: document model,
 * project model, text controls and the since-CLR4 host zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;
using JetBrains.DocumentModel;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.Backend.IDE
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDocumentModelZone>, IRequire<IProjectModelZone>, IRequire<ITextControlsZone>, 
    IRequire<ISinceClr4HostZone>
  {
  }
}
