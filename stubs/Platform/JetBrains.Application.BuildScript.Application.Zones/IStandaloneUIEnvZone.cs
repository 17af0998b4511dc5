// Stand-in for the platform's zone of a standalone application's user interface (the standalone shell's main window).
namespace JetBrains.Application.BuildScript.Application.Zones
{
  [ZoneDefinition]
  public interface IStandaloneUIEnvZone : IZone
  {
  }
}
