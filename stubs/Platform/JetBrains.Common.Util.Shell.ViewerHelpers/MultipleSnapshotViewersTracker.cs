// Stand-in for the tracker of the snapshots that the product's running viewers have open; the parts create it over the
// instance manager and call none of its members.
namespace JetBrains.Common.Util.Shell.ViewerHelpers
{
  public class MultipleSnapshotViewersTracker
  {
    public MultipleSnapshotViewersTracker(IRemoteInstanceManager remoteInstanceManager)
    {
    }
  }
}
