/*
 * Marks the internal NuGet actions here as requiring the text-control and internal-visibility
 * zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocumentsNuget.Internal
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ITextControlsZone>, IRequire<IInternalVisibilityZone>
  {
  }
}
