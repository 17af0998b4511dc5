// Stand-in for the platform's MSBuild task helpers: an item for a path.
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

namespace JetBrains.Platform.MsBuildTask.Build.Impl
{
  public static class CopyTaskExecutor
  {
    /// <summary>An item of the path; none for no path.</summary>
    public static ITaskItem TryGetCreateTaskitem(string path) => string.IsNullOrEmpty(path) ? null : new TaskItem(path);
  }
}
