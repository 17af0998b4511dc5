// Stand-in for the unit test framework's answer of a host provider: whether tests can be run through it now.
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public enum HostProviderAvailability
  {
    Available,
    Unavailable
  }
}
