// Stand-in for the platform's file of an application package: where it installs and, for an assembly, the assembly's name.
using JetBrains.Util;
using JetBrains.Util.Storage.StructuredStorage;

namespace JetBrains.Application.BuildScript.Application
{
  public class ApplicationPackageFile
  {
    /// <summary>Rebuilds the file from structured storage: the values "LocalInstallPath" and, for an assembly, "AssemblyName".</summary>
    public ApplicationPackageFile(IStructuredStorage sstg)
    {
      LocalInstallPath = RelativePath.Parse(sstg.GetValue("LocalInstallPath"));
      AssemblyName = sstg.GetValue("AssemblyName");
    }

    /// <summary>The path under the installation folder.</summary>
    public RelativePath LocalInstallPath { get; }

    /// <summary>Null when the file is no assembly.</summary>
    public string AssemblyName { get; }
  }
}
