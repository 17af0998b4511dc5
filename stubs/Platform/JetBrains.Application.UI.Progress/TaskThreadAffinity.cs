// Stand-in for the platform's threads that a task of the UI may run on.
namespace JetBrains.Application.UI.Progress
{
  public enum TaskThreadAffinity
  {
    UIThread,
    BackgroundThread,

    /// <summary>The UI thread, as newer callers name it.</summary>
    UI = UIThread
  }
}
