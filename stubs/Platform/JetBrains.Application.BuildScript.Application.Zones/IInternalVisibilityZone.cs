// Stand-in for the platform's zone of what only the product's own developers see.

namespace JetBrains.Application.BuildScript.Application.Zones
{
  public interface IInternalVisibilityZone : IZone
  {
  }
}
