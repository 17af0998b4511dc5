// Stand-in for the memory profiler's sizes of a snapshot's objects, by object number.
namespace JetBrains.dotMemory.Model.Interface
{
  public interface IObjectSizeCollection
  {
    long this[int objectNumber] { get; }
  }
}
