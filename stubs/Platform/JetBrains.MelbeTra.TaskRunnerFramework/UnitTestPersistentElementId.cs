// Stand-in for the task runner framework's persistent id of a unit test element, as remote contracts carry it.
namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public class UnitTestPersistentElementId
  {
  }
}
