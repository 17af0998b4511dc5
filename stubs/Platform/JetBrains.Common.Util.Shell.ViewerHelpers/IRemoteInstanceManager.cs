// Stand-in for the manager of the product's other running instances (such as viewers of snapshots); the parts only
// hand it on.
namespace JetBrains.Common.Util.Shell.ViewerHelpers
{
  public interface IRemoteInstanceManager
  {
  }
}
