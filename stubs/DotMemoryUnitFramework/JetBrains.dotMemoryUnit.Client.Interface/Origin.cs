// Stand-in for the memory unit-testing framework's side of a comparison that survived objects are taken from.
namespace JetBrains.dotMemoryUnit.Client.Interface
{
  public enum Origin
  {
    NewSnapshot,
    OldSnapshot
  }
}
