// Stand-in for the memory profiler's generic parameter of a declared type.
namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public interface IDeclaredGenericType : IDeclaredType
  {
    string Name { get; }
  }
}
