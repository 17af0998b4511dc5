/*
 * Per-snapshot presenter that exposes the snapshot's highlighting flag to workspace view actions.
 * Its getter reads the snapshot state directly; its setter writes that state and the global
 * HighlightingEnabledByDefault setting together. GetDataRules publishes the instance under the
 * FeaturePresenter key, which ToggleWorkspaceHighlightingAction reads.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Vs.Presentation.Highlighting.WorkspaceView;
using JetBrains.dotCover.Vs.Presentation.Highlighting.WorkspaceView.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.WorkspaceView.Presenters
{
  [SnapshotPresentationComponent]
  public class HighlightingFeaturePresenter : IHighlightingFeaturePresenter
  {
    private readonly ISnapshotHighlightingState mySnapshotHighlightingState;
    private readonly IGlobalSettingsProvider myGlobalSettingsProvider;

    public HighlightingFeaturePresenter([NotNull] ISnapshotHighlightingState snapshotHighlightingState, [NotNull] IGlobalSettingsProvider globalSettingsProvider)
    {
      this.mySnapshotHighlightingState = snapshotHighlightingState ?? throw new ArgumentNullException(nameof(snapshotHighlightingState));
      this.myGlobalSettingsProvider = globalSettingsProvider ?? throw new ArgumentNullException(nameof(globalSettingsProvider));
    }

    public bool HighlightingEnabled
    {
      get
      {
        return this.mySnapshotHighlightingState.HighlightingEnabled.Value;
      }

      set
      {
        // Setting the current value again returns early, so no redundant settings write happens.
        if (this.mySnapshotHighlightingState.HighlightingEnabled.Value == value)
          return;
        this.mySnapshotHighlightingState.HighlightingEnabled.Value = value;
        // Saving after the state change matches ToggleHighlightingRoutine, so either toggle path
        // leaves the default equal to the last chosen value.
        this.myGlobalSettingsProvider.SetValue<HighlightingSettings, bool>(s => s.HighlightingEnabledByDefault, value);
      }
    }

    public IEnumerable<IDataRule> GetDataRules()
    {
      // Registers this instance as the value for FeaturePresenter, under a rule named after the
      // class.
      return DataRules.AddRule<IHighlightingFeaturePresenter>(nameof (HighlightingFeaturePresenter), HighlightingWorkspaceDataConstants.FeaturePresenter, this);
    }
  }
}
