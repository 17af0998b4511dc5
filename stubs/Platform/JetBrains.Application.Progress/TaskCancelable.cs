// Stand-in for the platform's choice whether a task with progress may be cancelled by the user.
namespace JetBrains.Application.Progress
{
  public enum TaskCancelable
  {
    No,
    Yes
  }
}
