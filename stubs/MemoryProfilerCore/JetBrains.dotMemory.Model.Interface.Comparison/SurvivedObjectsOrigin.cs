// Stand-in for the memory profiler's side of a comparison that survived objects are taken from.
namespace JetBrains.dotMemory.Model.Interface.Comparison
{
  public enum SurvivedObjectsOrigin
  {
    OldSnapshot,
    NewSnapshot
  }
}
