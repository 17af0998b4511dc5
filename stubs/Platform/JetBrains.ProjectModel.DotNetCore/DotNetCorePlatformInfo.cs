// Stand-in for the project model's facts of a .NET Core project's platform: its SDK and the shared frameworks it
// references.
using System.Collections.Generic;
using JetBrains.ProjectModel.Platforms;

namespace JetBrains.ProjectModel.DotNetCore
{
  public sealed class DotNetCorePlatformInfo
  {
    public DotNetCorePlatformInfo(string sdk, IList<DotNetCoreFrameworkReference> frameworkReferences)
    {
      Sdk = sdk;
      FrameworkReferences = frameworkReferences;
    }

    public string Sdk { get; }
    public IList<DotNetCoreFrameworkReference> FrameworkReferences { get; }
  }
}
