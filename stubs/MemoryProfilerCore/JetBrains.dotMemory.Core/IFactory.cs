// Stand-in for the memory profiler's factory of a scope: builds a registered type with the arguments given.
namespace JetBrains.dotMemory.Core
{
  public interface IFactory
  {
    T Create<T>(params object[] arguments);
  }
}
