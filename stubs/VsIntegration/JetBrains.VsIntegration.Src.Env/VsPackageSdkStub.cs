// Stand-in for the IDE integration's helpers of its Visual Studio package where the SDK's own are not used: the
// package's log and a service proffered to Visual Studio (its instance once made and the cookie Visual Studio gave).
using JetBrains.Diagnostics;
using JetBrains.VsIntegration.Env.Package;

namespace JetBrains.VsIntegration.Src.Env
{
  public static class VsPackageSdkStub
  {
    public static readonly ILog Logger = Log.GetLog<VsPackage>();

    public sealed class ProfferedService
    {
      public ProfferedService(object instance) => Instance = instance;

      public object Instance { get; set; }
      public uint Cookie { get; set; }
    }
  }
}
