// Stand-in for the zone of the IDE integration's handling of Visual Studio's commands: its parts load only in Visual
// Studio's front end (here the one of Visual Studio 2019 and later, which the main menu's fixes of 021 run in), where the
// host hands in the action manager of Visual Studio's commands.
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.SinceVs16.Zones;

namespace JetBrains.VsIntegration.Shell.Actions.Revised
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ISinceVs16FrontEnvZone>
  {
  }
}
