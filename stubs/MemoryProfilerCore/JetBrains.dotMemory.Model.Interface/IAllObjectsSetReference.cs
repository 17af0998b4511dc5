// Stand-in for the memory profiler's reference to all the objects of a snapshot.
namespace JetBrains.dotMemory.Model.Interface
{
  public interface IAllObjectsSetReference : IObjectSetReference
  {
  }
}
