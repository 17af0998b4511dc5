// Stand-in for the zone of hosts that run on an Intel CPU architecture.
namespace JetBrains.Application.BuildScript.Application.Zones
{
  public interface IIntelCpuArchitectureHostZone : IZone
  {
  }
}
