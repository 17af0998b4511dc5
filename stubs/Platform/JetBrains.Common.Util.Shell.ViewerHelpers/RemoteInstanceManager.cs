// Stand-in for the manager of the product's other running instances, created on demand: no other instance runs here.
using JetBrains.Application;
using JetBrains.Application.Parts;

namespace JetBrains.Common.Util.Shell.ViewerHelpers
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class RemoteInstanceManager : IRemoteInstanceManager
  {
  }
}
