/*
 * Declares that this namespace's zone requires the console tools package access zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.ConsoleTools.Product
{
  [ZoneMarker]
  // MelbeTra disable once CSharpWarnings::CS1591
  public class ZoneMarker: IRequire<IDotCoverConsoleToolsPackageAccessZone>
  {
  }
}
