// Stand-in for the platform's zone: an interface that names a part of the product, active or not in a run.
namespace JetBrains.Application.BuildScript.Application.Zones
{
  public interface IZone
  {
  }
}
