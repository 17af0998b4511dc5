using System;
using System.IO;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.Util;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Standard
{
  /// <summary>
  /// The folder for temporary files: the one given as TempDir, else the system's.
  /// </summary>
  public class TempDirParameter : PathParameter
  {
    public TempDirParameter(IParametersBag bag, PathConverter pathConverter)
      : base(bag, pathConverter, "TempDir")
    {
    }

    /// <summary>
    /// Creates an empty file with a new name and the given extension there.
    /// </summary>
    public FileSystemPath CreateTempFile(string extension)
    {
      var directory = HasValue ? Value : FileSystemPath.Parse(Path.GetTempPath());
      directory.CreateDirectory();
      var file = directory / (Guid.NewGuid().ToString("N") + "." + extension);
      file.WriteAllBytes(new byte[0]);
      return file;
    }
  }
}
