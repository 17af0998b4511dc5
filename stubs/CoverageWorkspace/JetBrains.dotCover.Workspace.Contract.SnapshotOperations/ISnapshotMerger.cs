// Stand-in for the coverage workspace's merging of snapshot files into one.
using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Workspace.Contract.SnapshotOperations
{
  public interface ISnapshotMerger
  {
    /// <summary>Writes the merge of the sources to the target; the two flags, the temporary folder and the count are
    /// carried only.</summary>
    void Merge(string[] sourceFileNames, string targetFileName, MergeType mergeType, MetadataMappingMode mappingMode,
      bool firstFlag, bool secondFlag, string temporaryFolder, int count, ProgressId progressId);
  }
}
