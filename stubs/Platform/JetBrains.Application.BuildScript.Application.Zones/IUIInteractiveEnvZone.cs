// Stand-in for the platform's zone of an interactive environment with a user interface.
namespace JetBrains.Application.BuildScript.Application.Zones
{
  [ZoneDefinition]
  public interface IUIInteractiveEnvZone : IZone
  {
  }
}
