// Stand-in for the product's zone of the implementations of its code features, which feature zones require.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Resources.Shell
{
  [ZoneDefinition]
  public interface PsiFeaturesImplZone : IZone
  {
  }
}
