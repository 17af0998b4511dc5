// Stand-in for the platform's temporary folders: a new empty one, named by the prefix and a unique part, in the folder
// (the temporary folder when null), deleted with what it holds when the lifetime ends.
using JetBrains.Lifetimes;

namespace JetBrains.Util
{
  public static class TemporaryDirectoryCookie
  {
    /// <summary>The last argument (whether the folder is kept on a debugger's request) is not followed here.</summary>
    public static FileSystemPath CreateFolder(Lifetime lifetime, FileSystemPath folder, string prefix, bool keepWhenDebugging) =>
      FileSystemDefinition.CreateTemporaryDirectory(lifetime, folder, prefix);

    /// <summary>A new empty folder in the temporary folder, deleted when the lifetime ends.</summary>
    public static FileSystemPath CreateFolder(Lifetime lifetime) => FileSystemDefinition.CreateTemporaryDirectory(lifetime, null, null);
  }
}
