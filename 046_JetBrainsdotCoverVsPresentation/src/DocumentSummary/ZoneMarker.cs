/*
 * Restricts this namespace's components to environments providing ISinceVs10EnvZone.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.SinceVs10.Shell.Zones;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary
{
  [UsedImplicitly]
  [ZoneMarker]
  public class ZoneMarker : IRequire<ISinceVs10EnvZone>
  {
  }
}
