// Stand-in for the memory profiler's kinds of runtime type.
namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public enum TypeKind
  {
    Regular,
    Array
  }
}
