// Stand-in for the memory profiler's helpers of type names.
namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public static class MetadataTypeEx
  {
    public static string GetFullyQualifiedName(this IDeclaredRegularType type) => type.FullyQualifiedName;
  }
}
