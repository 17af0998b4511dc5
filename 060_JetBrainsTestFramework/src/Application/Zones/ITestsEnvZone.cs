using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.TestFramework.Application.Zones
{
  /// <summary>
  /// The zone of the test environment: the components that stand in for the product's own in tests
  /// are loaded only where it is active.
  /// </summary>
  [ZoneDefinition]
  public interface ITestsEnvZone : IZone
  {
  }
}
