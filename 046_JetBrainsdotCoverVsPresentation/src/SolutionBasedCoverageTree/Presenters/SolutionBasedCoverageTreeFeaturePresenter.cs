/*
 * Holds the solution-structure-matching flag for a snapshot presentation. The flag is seeded from
 * the configurator and written back to it on every actual change. GetState and TryRestoreState
 * copy the flag into a data-contract state object and back. Restoring goes through the property
 * setter, so a restored value also reaches the configurator. GetDataRules publishes this instance
 * under the FeaturePresenter data constant, which is where the matching action looks it up.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Vs.Presentation.SolutionBasedCoverageTree.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.SolutionBasedCoverageTree;

namespace JetBrains.dotCover.Vs.Presentation.SolutionBasedCoverageTree.Presenters;

[SnapshotPresentationComponent]
public class SolutionBasedCoverageTreeFeaturePresenter :
  ISolutionBasedCoverageTreeFeaturePresenter
{
  private readonly ISolutionBasedCoverageTreeConfigurator myConfigurator;

  private bool mySolutionStructureMatchingEnabled;

  public SolutionBasedCoverageTreeFeaturePresenter([NotNull] ISolutionBasedCoverageTreeConfigurator configurator)
  {
    myConfigurator = configurator ?? throw new ArgumentNullException(nameof(configurator));
    // The configurator is read once here; afterwards this field is the source of truth and the
    // configurator only receives writes.
    mySolutionStructureMatchingEnabled = myConfigurator.GetSolutionStructureMatchingEnabled();
  }

  public Type GetStateType() => typeof(SolutionBasedCoverageTreeFeaturePresenterState);


  public IFeaturePresenterState GetState()
  {
    return new SolutionBasedCoverageTreeFeaturePresenterState(
      mySolutionStructureMatchingEnabled
    );
  }

  public bool TryRestoreState(IFeaturePresenterState state)
  {
    // Any other state type is rejected with false and leaves the flag unchanged.
    if (state is not SolutionBasedCoverageTreeFeaturePresenterState s)
      return false;

    SolutionStructureMatchingEnabled = s.SolutionStructureMatchingEnabled;
    return true;
  }

  /// <summary>
  /// Intentionally empty, because the constructor already loads the initial value.
  /// </summary>
  public void InitializeSate()
  {
  }

  public int StateRestoringPriority => 100;

  public bool SolutionStructureMatchingEnabled
  {
    get => mySolutionStructureMatchingEnabled;
    set
    {
      // Setting the current value returns early, so the configurator is written only on a real
      // change.
      if (value == mySolutionStructureMatchingEnabled) return;

      mySolutionStructureMatchingEnabled = value;
      myConfigurator.SetSolutionStructureMatchingEnabled(value);
    }
  }

  public IEnumerable<IDataRule> GetDataRules()
  {
    return DataRules.AddRule<ISolutionBasedCoverageTreeFeaturePresenter>("SolutionBasedCoverageTreeFeaturePresenter", SolutionBasedCoverageTreeWorkspaceDataConstants.FeaturePresenter, this);
  }
}

/// <summary>
/// Serializable snapshot of the presenter; the flag is its only data member and so the only value
/// persisted.
/// </summary>
[DataContract]
public class SolutionBasedCoverageTreeFeaturePresenterState : IFeaturePresenterState
{
  public SolutionBasedCoverageTreeFeaturePresenterState(bool solutionStructureMatchingEnabled)
  {
    SolutionStructureMatchingEnabled = solutionStructureMatchingEnabled;
  }

  [DataMember]
  public bool SolutionStructureMatchingEnabled { get; private set; }
}
