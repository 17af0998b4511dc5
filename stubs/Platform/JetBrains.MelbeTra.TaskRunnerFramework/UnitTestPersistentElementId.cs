// Stand-in for the task runner framework's persistent id of a unit test element, as remote contracts and a snapshot's
// coverage by test carry it: the element's id as text.
namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public class UnitTestPersistentElementId
  {
    public UnitTestPersistentElementId(string id) => Id = id;

    public string Id { get; }
  }
}
