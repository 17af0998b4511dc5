/*
 * Holds the tree's stateful node descriptors and column states as data contract members for saving
 * and restoring. The constructor copies both sequences into arrays, so later changes to the source
 * collections do not affect the state. Passing null for either one throws from ToArray.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters
{
  [DataContract]
  public class CoverageTreeFeaturePresenterState : IFeaturePresenterState
  {
    public CoverageTreeFeaturePresenterState(
      IEnumerable<StatefulNodeDescriptor> statefulNodes,
      IEnumerable<ColumnState> columnsState)
    {
      StatefulNodes = statefulNodes.ToArray();
      ColumnsState = columnsState.ToArray();
    }

    [DataMember]
    public IEnumerable<StatefulNodeDescriptor> StatefulNodes { get; private set; }

    [DataMember]
    public IEnumerable<ColumnState> ColumnsState { get; private set; }
  }
}
