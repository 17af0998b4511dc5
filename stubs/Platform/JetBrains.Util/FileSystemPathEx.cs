// Stand-in for the platform's file system path helpers.
using System.Reflection;

namespace JetBrains.Util
{
  public static class FileSystemPathEx
  {
    public static bool IsNullOrEmpty(this FileSystemPath path) => path == null || path.IsEmpty;

    /// <summary>The full path, in double quotes when it holds a space or a quote.</summary>
    public static string QuoteIfNeeded(this FileSystemPath path) => path.FullPath.QuoteIfNeeded();

    /// <summary>The file the assembly was loaded from.</summary>
    public static FileSystemPath GetPath(this Assembly assembly) => FileSystemPath.Parse(assembly.Location);
  }
}
