// Stand-in for the platform's caches of a solution, kept in one key-value database per solution.
using JetBrains.Application.PersistentMap;

namespace JetBrains.ProjectModel.Caches
{
  public class SolutionCaches : ISolutionCaches
  {
    public SolutionCaches(IKeyValueDb db)
    {
      Db = db;
    }

    public IKeyValueDb Db { get; }
  }
}
