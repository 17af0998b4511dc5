// Stand-in for the memory profiler's reference to an entity of the model that is computed on demand.
using JetBrains.Common.Util;
using JetBrains.Lifetimes;

namespace JetBrains.dotMemory.Core
{
  public interface IEntityReference<out T>
  {
    T GetEntity(IExecutionController executionController, Lifetime lifetime);
  }
}
