// Stand-in for the memory profiler's keeper of computed model entities for a while after their last use.
namespace JetBrains.dotMemory.Core.Foundation
{
  public interface ITimedReferenceService
  {
  }
}
