// Stand-in for the memory unit-testing framework's messages of its client.
namespace JetBrains.dotMemoryUnit.ClientController.Properties
{
  public static class Resources
  {
    public static string AssertTraffic_AllocationsNotCollected => "Traffic cannot be calculated: memory allocations were not collected between the snapshots.";
  }
}
