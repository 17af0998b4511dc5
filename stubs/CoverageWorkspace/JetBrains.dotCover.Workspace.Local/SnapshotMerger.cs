// Stand-in for the merging of snapshots by a workspace that runs in this process: the sources are read and their merge
// written to the target.
using System.Collections.Generic;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.SnapshotOperations;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class SnapshotMerger : ISnapshotMerger
  {
    private readonly WorkspaceProgressTracker myProgressTracker;

    public SnapshotMerger(WorkspaceProgressTracker progressTracker)
    {
      myProgressTracker = progressTracker;
    }

    public void Merge(string[] sourceFileNames, string targetFileName, MergeType mergeType, MetadataMappingMode mappingMode,
      bool firstFlag, bool secondFlag, string temporaryFolder, int count, ProgressId progressId)
    {
      var progress = myProgressTracker.GetIndicator(progressId);
      progress.Start(sourceFileNames.Length + 1);
      var sources = new List<CoverageSnapshot>();
      foreach (var sourceFileName in sourceFileNames)
      {
        sources.Add(CoverageSnapshot.Read(sourceFileName));
        progress.Advance();
      }
      CoverageSnapshot.Merge(sources).Write(targetFileName);
      progress.Advance();
    }
  }
}
