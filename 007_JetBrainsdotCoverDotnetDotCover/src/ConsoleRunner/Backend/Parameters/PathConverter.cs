using System.IO;
using JetBrains.Util;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters
{
  /// <summary>
  /// Turns a path given in parameters into a full one; a relative path is taken from the startup
  /// directory.
  /// </summary>
  public class PathConverter
  {
    private readonly FileSystemPath myStartupDirectory;

    public PathConverter(FileSystemPath startupDirectory)
    {
      myStartupDirectory = startupDirectory;
    }

    public FileSystemPath Convert(string path)
    {
      return Path.IsPathRooted(path) ? FileSystemPath.Parse(path) : myStartupDirectory.Combine(path);
    }
  }
}
