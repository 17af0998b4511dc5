// Stand-in for the zone of the coverage tool as a product, in whichever host it runs.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.Shared
{
  public interface IDotCoverProductZone : IZone
  {
  }
}
