// Stand-in for the contract of the host's facts of the Visual Studio it runs in (handed in by the host): its version.
using System;

namespace JetBrains.Util.DevEnv
{
  public interface IVsEnvironmentInformation
  {
    Version VsVersion2 { get; }
  }
}
