/*
 * Presenter for the hot spots view that reports whether hot spot data exists, exposes the
 * collection and names a context menu action group. Risk details for a type node come from a
 * getter delegate, alongside two integer risk thresholds, normal and critical. A command locates a
 * hot spot in code. The view passes the clicked index and popup window context in through
 * write-only properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.HotSpots;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Presenters.Interface
{
  public interface IHotSpotsFeaturePresenter : IFeaturePresenter, INotifyPropertyChanged
  {
    bool HotSpotsInfoAvailable { get; }
    string ContextMenuActionGroupId { get; }

    [UsedImplicitly]
    IHotSpotsCollection HotSpots { get; }
    
    int LastClickedHotSpotIndex { set; }

    /// <summary>The type of the hot spot clicked last; null while there is none.</summary>
    CoverageNodeId ActiveTypeNodeId { get; }

    Func<CoverageNodeId, TypeRiskMetricPresentableDetails> HotSpotDetailsGetter { get; }
    int NormalRiskMetric { get; }
    int CriticalRiskMetric { get; }

    ICommand LocateHotSpotInCode { get; }

    PopupWindowContextSource WindowContext { set; }

    IEnumerable<IDataRule> GetDataRules();
  }
}
