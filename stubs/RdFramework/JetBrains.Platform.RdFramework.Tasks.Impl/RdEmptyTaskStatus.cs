// Stand-in for the protocol framework's status of a task that reports none.
namespace JetBrains.Platform.RdFramework.Tasks.Impl
{
  public sealed class RdEmptyTaskStatus
  {
  }
}
