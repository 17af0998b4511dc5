// Stand-in for the platform's database of assembly files: the name of the assembly in a file, read from its metadata.
using System;
using JetBrains.Metadata.Utils;
using JetBrains.Util;

namespace JetBrains.Application.platforms
{
  [ShellComponent]
  public class AssemblyInfoDatabase
  {
    /// <summary>Null when the file is missing or holds no assembly.</summary>
    public AssemblyNameInfo GetAssemblyName(FileSystemPath path)
    {
      if (path.IsNullOrEmpty() || !path.ExistsFile)
        return null;
      try
      {
        var name = System.Reflection.AssemblyName.GetAssemblyName(path.FullPath);
        return new AssemblyNameInfo(name.Name, name.Version);
      }
      catch (Exception exception) when (exception is BadImageFormatException || exception is System.IO.IOException)
      {
        return null;
      }
    }
  }
}
