// Stand-in for the platform's factory of SDK references: it finds the Windows SDK's metadata under the Windows Kits
// folder (in Program Files (x86)); where there is none, as off Windows, there is no Windows SDK reference.
using System;
using JetBrains.Application;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.ProjectModel.References.Impl
{
  [ShellComponent]
  public class SdkReferenceFactory
  {
    /// <summary>Windows.winmd of the SDK version, or null when it is not installed.</summary>
    public IProjectReferenceDescriptor GetWindowsMetadataReference(string version)
    {
      var programFiles = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
      if (string.IsNullOrEmpty(programFiles) || string.IsNullOrEmpty(version))
        return null;
      var winmd = FileSystemPath.Parse(programFiles).Combine("Windows Kits").Combine("10").Combine("UnionMetadata").Combine(version).Combine("Windows.winmd");
      return winmd.ExistsFile ? new ProjectToAssemblyReferenceDescriptor(TargetFrameworkId.Default, AssemblyNameInfo.Empty, winmd) : null;
    }
  }
}
