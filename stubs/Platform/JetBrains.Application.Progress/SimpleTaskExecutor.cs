// Stand-in for the platform's executor of a task that runs it at once, without showing its progress; the parts only
// hand it on.
namespace JetBrains.Application.Progress
{
  public sealed class SimpleTaskExecutor : ITaskExecutor
  {
    public static readonly SimpleTaskExecutor Instance = new SimpleTaskExecutor();
  }
}
