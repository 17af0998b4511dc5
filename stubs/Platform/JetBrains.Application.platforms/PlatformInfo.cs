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
  }
}
