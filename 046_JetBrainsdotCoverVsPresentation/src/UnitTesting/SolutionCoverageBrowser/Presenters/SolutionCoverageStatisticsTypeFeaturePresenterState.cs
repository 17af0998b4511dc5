/*
 * Holds the statistics type selected in a solution coverage presenter as data-contract state, so
 * that it can be serialized and restored.
 */
using System.Runtime.Serialization;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters
{
  [DataContract]
  public class SolutionCoverageStatisticsTypeFeaturePresenterState : IFeaturePresenterState
  {
    public SolutionCoverageStatisticsTypeFeaturePresenterState(StatisticsType statisticsType)
    {
      StatisticsType = statisticsType;
    }

    /// <summary>
    /// The private setter is enough for DataContract serialization, which sets members marked with
    /// DataMember itself.
    /// </summary>
    [DataMember]
    public StatisticsType StatisticsType { get; private set; }
  }
}
