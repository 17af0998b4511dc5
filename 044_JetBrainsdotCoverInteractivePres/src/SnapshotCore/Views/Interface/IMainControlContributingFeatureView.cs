/*
 * Feature view that contributes a UI element to the main control for one view mode. It has an
 * enabled flag, an integer priority and data rules for that contribution.
 */
using System.Collections.Generic;
using System.Windows;
using JetBrains.Application.DataContext;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface
{
  public interface IMainControlContributingFeatureView : IFeatureView
  {
    SnapshotViewMode ViewMode { get; }

    bool Enabled { get; }
    int MainControlContributingPriority { get; }

    UIElement GetMainControlContribution();
    IEnumerable<IDataRule> GetMainControlContributionDataRules();
  }
}
