// Stand-in for the platform's zone of hosts that run on the CLR 4 or later.
namespace JetBrains.Application.BuildScript.Application.Zones
{
  public interface ISinceClr4HostZone : IZone
  {
  }
}
