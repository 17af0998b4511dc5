// Stand-in for the IDE integration's facts of the Visual Studio package that the build writes: its guid, the class of
// its entry point and the Visual Studio it is for.
using System;

namespace JetBrains.VsIntegration.Shell.Install.VsPackageAssembly
{
  public class PackageInfo
  {
    public PackageInfo(Guid packageGuid, string packageClassNamespace, string packageClassLocalName, Version vsVersion)
    {
      PackageGuid = packageGuid;
      PackageClass_Namespace = packageClassNamespace;
      PackageClass_LocalName = packageClassLocalName;
      VsVersion = vsVersion;
    }

    public Guid PackageGuid { get; }
    public string PackageClass_Namespace { get; }
    public string PackageClass_LocalName { get; }
    public Version VsVersion { get; }
  }
}
