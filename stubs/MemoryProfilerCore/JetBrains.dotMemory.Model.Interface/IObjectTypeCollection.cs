// Stand-in for the memory profiler's types of a snapshot's objects, by object number.
using JetBrains.dotMemory.Dal.Interface.Metadata;

namespace JetBrains.dotMemory.Model.Interface
{
  public interface IObjectTypeCollection
  {
    TypeId this[int objectNumber] { get; }

    int Count { get; }
  }
}
