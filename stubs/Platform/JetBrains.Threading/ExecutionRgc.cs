// Stand-in for the platform's threads that a piece of work runs on by contract: the UI (main) thread.
namespace JetBrains.Threading
{
  public enum ExecutionRgc
  {
    UI
  }
}
