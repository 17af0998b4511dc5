/*
 * Snapshot management feature with actions to load and drop coverage data. The view supplies
 * callbacks for showing yes/no questions and error messages.
 */
using System;
using JetBrains.Annotations;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface
{
  public interface ISolutionCoverageSnapshotManagementFeaturePresenter : ISolutionCoverageSnapshotFeaturePresenter, IDataRulesProvidingFeaturePresenter
  {
    void LoadData();
    void DropData();
    
    /// <summary>
    /// Set-only; the callback receives the message text and returns the user's answer as true or
    /// false.
    /// </summary>
    Func<string, bool> ShowYesNoDialog { set; }
    /// <summary>
    /// Set-only; the callback receives the error text to show.
    /// </summary>
    Action<string> ShowErrorDialog { set; }
  }
}
