/*
 * Serializable snapshot of the manual node filter, holding the paths of manually excluded and
 * manually included coverage-tree nodes, each path an array of strings.
 */
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Presenters
{
  [System.Runtime.Serialization.DataContract]
  public class FilterableCoverageTreeFeaturePresenterState : IFeaturePresenterState
  {
    public FilterableCoverageTreeFeaturePresenterState(
      string[][] pathsToManuallyExcludedNodes, string[][] pathsToManuallyIncludedNodes)
    {
      PathsToManuallyExcludedNodes = pathsToManuallyExcludedNodes;
      PathsToManuallyIncludedNodes = pathsToManuallyIncludedNodes;
    }

    /// <summary>
    /// Private setters keep the object read-only to callers while data-contract serialization can
    /// still fill it. Either array may be null; restoring treats null as empty.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public string[][] PathsToManuallyExcludedNodes { get; private set; }

    [System.Runtime.Serialization.DataMember]
    public string[][] PathsToManuallyIncludedNodes { get; private set; }
  }
}
