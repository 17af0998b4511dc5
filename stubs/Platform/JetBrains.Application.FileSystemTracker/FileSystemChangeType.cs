// Stand-in for the platform's kinds of a change of a path in the file system; a second dispatch root groups the changes
// dispatched again and is no change of its own.
namespace JetBrains.Application.FileSystemTracker
{
  public enum FileSystemChangeType
  {
    ADDED,
    DELETED,
    CHANGED,
    RENAMED,
    SECOND_DISPATCH_ROOT
  }
}
