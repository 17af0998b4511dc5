// Stand-in for the platform's priority of a queued task.
namespace JetBrains.Util.Threading.Tasks
{
  public enum TaskPriority
  {
    Highest,
    Default,
    Normal,
    High,
    Low,
    Lowest,
    AboveAverage,
    Idle,
    /// <summary>Before other work, as the user waits on it.</summary>
    UI
  }
}
