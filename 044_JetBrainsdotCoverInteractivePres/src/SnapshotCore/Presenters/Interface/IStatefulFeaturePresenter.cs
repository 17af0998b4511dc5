/*
 * Feature presenter whose state can be read out as a typed, non-null object and restored later.
 * TryRestoreState returns a bool, and an integer priority goes with restoration.
 */
using System;
using JetBrains.Annotations;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public interface IStatefulFeaturePresenter : IFeaturePresenter
  {
    [NotNull]
    Type GetStateType();
    [NotNull]
    IFeaturePresenterState GetState();

    bool TryRestoreState(IFeaturePresenterState state);
    void InitializeSate();
    int StateRestoringPriority { get; }
  }
}
