// Stand-in for the memory unit-testing framework's sense of a filter: keep what matches, or what doesn't.
namespace JetBrains.dotMemoryUnit.Client.Interface
{
  public enum Operation
  {
    Undefined,
    Like,
    NotLike
  }
}
