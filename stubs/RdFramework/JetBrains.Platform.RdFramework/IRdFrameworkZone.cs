// Stand-in for the platform's zone of the protocol framework: components that bind to the protocol need it.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.RdFramework
{
  public interface IRdFrameworkZone : IZone
  {
  }
}
