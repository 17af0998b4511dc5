// Stand-in for the memory profiler's set of objects of a snapshot, by their numbers.
using System.Collections.Generic;
using JetBrains.dotMemory.Dal.Interface;

namespace JetBrains.dotMemory.Model.Interface
{
  public interface IObjectSet : IEnumerable<ObjectNumber>
  {
    int Count { get; }
  }
}
