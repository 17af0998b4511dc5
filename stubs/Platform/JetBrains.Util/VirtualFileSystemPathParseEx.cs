// Stand-in for the platform's making of a path of the file system of a context (there is one file system here) from
// its text.
namespace JetBrains.Util
{
  public static class VirtualFileSystemPathParseEx
  {
    extension(VirtualFileSystemPath)
    {
      /// <summary>The path whose text is already canonical (full, without relative parts).</summary>
      public static VirtualFileSystemPath CreateByCanonicalPath(string path, InteractionContext context) =>
        new VirtualFileSystemPath(path ?? throw new System.ArgumentNullException(nameof(path)));
    }

    /// <summary>The path of the text (as CreateByCanonicalPath makes it); the empty path for no text.</summary>
    public static VirtualFileSystemPath ParseVirtualPathSafe(this string path, InteractionContext context) =>
      string.IsNullOrEmpty(path) ? VirtualFileSystemPath.Empty : new VirtualFileSystemPath(path);
  }
}
