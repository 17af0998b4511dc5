// Stand-in for the profilers' unit-testing view of a task of the test runner.
namespace JetBrains.Common.UnitTesting.ClientController.Tasks
{
  public interface ITask
  {
    string TaskId { get; }
  }
}
