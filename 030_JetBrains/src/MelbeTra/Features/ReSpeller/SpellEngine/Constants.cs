using System.IO;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.ReSpeller.SpellEngine
{
  public static class Constants
  {
    /// <summary>
    /// The folder that the spell checker's assemblies, native libraries and dictionaries are installed in.
    /// </summary>
    public static FileSystemPath PluginPath => FileSystemPath.Parse(Path.GetDirectoryName(typeof(Constants).Assembly.Location));
  }
}
