// Stand-in for the platform's installed target platform: its version and the folder of its reference assemblies.
using System;
using JetBrains.Util;

namespace JetBrains.Application.platforms
{
  public class PlatformInfo
  {
    public PlatformInfo(Version version, FileSystemPath folder)
    {
      Version = version;
      Folder = folder;
    }

    public Version Version { get; }

    public FileSystemPath Folder { get; }

    public FileSystemPath MscorlibPath => Folder.Combine("mscorlib.dll");

    public FileSystemPath MicrosoftVisualBasicPath => Folder.Combine("Microsoft.VisualBasic.dll");

    /// <summary>The file of the name in the platform's folders: its reference assemblies' folder, then the folder of the
    /// running framework (where its tools, such as its compilers, stand); the empty path when neither holds it.</summary>
    public FileSystemPath FindInPlatformFolders(string name)
    {
      foreach (var folder in new[] {Folder, FileSystemPath.Parse(System.IO.Path.GetDirectoryName(typeof(object).Assembly.Location))})
        if (folder.Combine(name).ExistsFile)
          return folder.Combine(name);
      return FileSystemPath.Empty;
    }

    public override string ToString() => "v" + Version + " at " + Folder;
  }
}
