// Stand-in for the platform's caches of a solution, kept in one key-value database per solution.
using JetBrains.Application.PersistentMap;

namespace JetBrains.ProjectModel.Caches
{
  public interface ISolutionCaches
  {
    IKeyValueDb Db { get; }
  }
}
