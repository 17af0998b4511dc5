/*
 * Declares that the components in this namespace need ITextControlsZone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ITextControlsZone>
  {
  }
}
