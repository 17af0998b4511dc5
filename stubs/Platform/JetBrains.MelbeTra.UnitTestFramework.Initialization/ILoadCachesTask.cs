// Stand-in for the unit test framework's loading of its caches at the solution's start.
using JetBrains.DataFlow;
namespace JetBrains.MelbeTra.UnitTestFramework.Initialization
{
  public interface ILoadCachesTask
  {
    IProperty<bool> Loaded { get; }

    /// <summary>Done when the caches are loaded.</summary>
    System.Threading.Tasks.Task Task { get; }
  }
}
