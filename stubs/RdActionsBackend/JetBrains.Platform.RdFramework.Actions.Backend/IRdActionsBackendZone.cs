// Stand-in for the protocol framework's zone of the actions' backend: where the IDE's side runs the actions here.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.RdFramework.Actions.Backend
{
  public interface IRdActionsBackendZone : IZone
  {
  }
}
