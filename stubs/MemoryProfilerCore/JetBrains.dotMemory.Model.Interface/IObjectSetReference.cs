// Stand-in for the memory profiler's reference to an object set that is computed on demand.
using JetBrains.dotMemory.Core;

namespace JetBrains.dotMemory.Model.Interface
{
  public interface IObjectSetReference : IEntityReference<IObjectSet>
  {
    ObjectSetId Id { get; }
  }
}
