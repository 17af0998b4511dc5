// Stand-in for the memory profiler's clause of an object query: a condition on each object of a set.
namespace JetBrains.dotMemory.Model.Interface.Queries
{
  public interface IQueryClause
  {
    IObjectSetGenerator GetGenerator();
  }
}
