// Stand-in for the platform's executor of a long task with progress; the parts only hand it on.
namespace JetBrains.Application.Progress
{
  public interface ITaskExecutor
  {
  }
}
