// Stand-in for the memory profiler's storage of the model's state of a scope; it can serve as the shared cache too.
namespace JetBrains.dotMemory.Dal.Interface
{
  public interface IProbingScopeStateDataStorage : ISharedCacheDataStorage
  {
  }
}
