// Stand-in for the platform's zone of an environment whose UI is WPF.

namespace JetBrains.Application.BuildScript.Application.Zones
{
  public interface IWpfUIEnvZone : IZone
  {
  }
}
