// Stand-in for the zone of the product's own solution builder.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo
{
  public interface ISolutionBuilderFeatureZone : IZone
  {
  }
}
