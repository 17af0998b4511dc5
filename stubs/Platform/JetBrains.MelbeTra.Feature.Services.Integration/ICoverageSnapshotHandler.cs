// Stand-in for the IDE's handler of coverage snapshots handed over by an integration (a build server's add-in): it opens
// the snapshot file.
using JetBrains.Application.Progress;

namespace JetBrains.MelbeTra.Feature.Services.Integration
{
  public interface ICoverageSnapshotHandler
  {
    void OpenSnapshot(string fileName, IProgressIndicator progress);
  }
}
