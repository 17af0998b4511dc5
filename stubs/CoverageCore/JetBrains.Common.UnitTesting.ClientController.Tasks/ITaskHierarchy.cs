// Stand-in for the profilers' unit-testing view of the tasks that run: the task that runs now within the tasks that
// enclose it.
namespace JetBrains.Common.UnitTesting.ClientController.Tasks
{
  public interface ITaskHierarchy
  {
    /// <summary>The task that runs now; null in the hierarchy of no task.</summary>
    ITask CurrentTask { get; }

    /// <summary>The hierarchy of the enclosing task.</summary>
    ITaskHierarchy GetParentHierarchy();

    /// <summary>The nearest meaningful task from the current one outwards, or null.</summary>
    ITask TryGetCurrentMeaningfulTask();
  }
}
