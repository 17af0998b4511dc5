// Stand-in for the memory profiler's reference to all the traffic by type between two garbage collections.
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Model.Interface;

namespace JetBrains.dotMemory.Dal.Interface
{
  public interface IAllTrafficTypesReference : IEntityReference<TypeAggregate>
  {
  }
}
