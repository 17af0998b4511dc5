/*
 * Keeps a list of types ranked by risk metric, highest first, in step with the risk metrics
 * provider, and exposes it to the view with commands and data rules. The constructor subscribes a
 * refresh to the provider's metrics-changed signal for the given lifetime and runs one refresh at
 * once. Each refresh sorts the metrics on a free thread. It then refills the shared collection and
 * recomputes the critical and normal bounds on the caller's synchronization context. The view
 * reports clicks through LastClickedHotSpotIndex; the data rule, ActiveTypeNodeId and the locate
 * command all read it with the same range check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Threading;
using JetBrains.dotCover.Workspace.Contract;
using JetBrains.dotCover.Interactive.Core.CoverageTree.Model.Interface;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.Annotations;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.HotSpots.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.HotSpots;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Presenters
{
  [SnapshotPresentationComponent]
  internal class HotSpotsFeaturePresenter : IHotSpotsFeaturePresenter
  {
    public HotSpotsFeaturePresenter(Lifetime lifetime, [NotNull] ILogger logger, [NotNull] IRiskMetricsProvider riskMetricsProvider,
      [NotNull] IWorkspaceSignalReceiver signalReceiver, [NotNull]IThreading threading,
      ICoverageTreeNavigationService coverageTreeNavigationService = null)
    {
      // The lifetime and the navigation service are not checked. A null navigation service just
      // makes LocateHotSpotInCode do nothing.
      if (logger == null) throw new ArgumentNullException(nameof(logger));
      if (signalReceiver == null) throw new ArgumentNullException(nameof(signalReceiver));
      myLifetime = lifetime;
      myRiskMetricsProvider = riskMetricsProvider ?? throw new ArgumentNullException(nameof(riskMetricsProvider));
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));

      myDataRules = DataRules
        .AddRule("ActiveNodeIds", CoverageTreeDataConstants.ActiveNodeIdsConstant, ctx =>
        {
          // Returns null, not an array, when the index is negative or past the end, for example a
          // stale click after a refresh shortened the list. The hot spots Locate action then stays
          // disabled.
          if (LastClickedHotSpotIndex < 0 || LastClickedHotSpotIndex >= myHotSpots.Count)
          {
            return null;
          }

          return new[] { myHotSpots[LastClickedHotSpotIndex].TypeNodeId };
        });

      HotSpotDetailsGetter = typeNodeId => myRiskMetricsProvider.TryGetTypeRiskMetricDetails(typeNodeId);

      // Navigates to the riskiest method of the clicked type, not to the type itself, and needs
      // WindowContext to have been set by the view.
      LocateHotSpotInCode = new DelegateCommand(() =>
      {
        if (WindowContext == null || coverageTreeNavigationService == null)
        {
          return;
        }

        if (LastClickedHotSpotIndex < 0 || LastClickedHotSpotIndex >= myHotSpots.Count)
        {
          return;
        }

        var hotSpot = myHotSpots[LastClickedHotSpotIndex];
        var hotSpotDetails = myRiskMetricsProvider.TryGetTypeRiskMetricDetails(hotSpot.TypeNodeId);
        if (hotSpotDetails == null)
        {
          return;
        }

        var locateInCodeTask = coverageTreeNavigationService.TryLocateCoverageNodeInCodeAsync(hotSpotDetails.RiskiestMethodNodeId, WindowContext);
        // Only faults are observed, and they are logged, not shown.
        locateInCodeTask.ContinueWith(t => logger.LogAggregatedException(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
      });

      myRiskMetricsProvider.GetMetricsChangedSignalId()
        .Advise(lifetime, signalReceiver, UpdateItemsAsync);

      // The first load runs here, so the constructor must run on a thread with a synchronization
      // context, or TaskScheduler.FromCurrentSynchronizationContext throws.
      UpdateItemsAsync();
    }

    #region Private

    private void UpdateItemsAsync()
    {
      // Canceling the previous token drops only the previous continuation, so a late older result
      // does not overwrite a newer one. The older background query itself keeps running.
      myUpdateCancellationTokenSource?.Cancel();

      myUpdateCancellationTokenSource = new CancellationTokenSource();
      var updateCancellationToken = myUpdateCancellationTokenSource.Token;

      var synchronizedLifetime = new SynchronizedLifetime(myLifetime);
      const Application.Threading.Tasks.Scheduling scheduling = Application.Threading.Tasks.Scheduling.FreeThreaded;
      // Sorting by descending RiskMetric puts the most critical type at index 0.
      Task<List<TypeRiskMetricPresentableInfo>> task =
        myThreading.Tasks.StartNew(myLifetime, scheduling, () => synchronizedLifetime.ExecuteIfNotTerminated(() =>
          myRiskMetricsProvider.GetTypesRiskMetrics().OrderByDescending(riskMetricInfo => riskMetricInfo.RiskMetric).ToList()));

      task.ContinueWith(t =>
        {
          // A null result is ignored and leaves the previous rows and bounds as they were.
          if (t.Result == null)
          {
            return;
          }

          // The same collection instance is refilled, so views bound to HotSpots see a Reset
          // instead of a new object.
          myHotSpots.ResetContent(t.Result);

          if (myHotSpots.Count == 0)
          {
            NormalRiskMetric = 0;
            CriticalRiskMetric = 0;
          }
          else
          {
            // The bounds come from the sorted ends. For metrics 40, 25, 7, the critical value is
            // 40 and the normal value is 7. An empty list sets both to 0.
            NormalRiskMetric = myHotSpots[myHotSpots.Count - 1].RiskMetric;
            CriticalRiskMetric = myHotSpots[0].RiskMetric;
          }

        }, updateCancellationToken,
        TaskContinuationOptions.OnlyOnRanToCompletion,
        TaskScheduler.FromCurrentSynchronizationContext());
    }

    #endregion

    #region IHotSpotsFeaturePresenter Members

    public bool HotSpotsInfoAvailable => myRiskMetricsProvider.AreMetricsAvailable();
    /// <summary>
    /// Matches the id declared on HotSpotsContextMenuActionGroup, which ties this view to that
    /// menu.
    /// </summary>
    public string ContextMenuActionGroupId => "HotSpots.ContextMenu";
    public IEnumerable<IDataRule> GetDataRules()
    {
      return myDataRules;
    }

    public IHotSpotsCollection HotSpots => myHotSpots;

    /// <summary>
    /// Write-only from outside. It starts at 0, so before any click the first row counts as active
    /// if the list is not empty.
    /// </summary>
    public int LastClickedHotSpotIndex { private get; set; }

    public CoverageNodeId ActiveTypeNodeId =>
      LastClickedHotSpotIndex >= 0 && LastClickedHotSpotIndex < myHotSpots.Count ? myHotSpots[LastClickedHotSpotIndex].TypeNodeId : null;
    public Func<CoverageNodeId, TypeRiskMetricPresentableDetails> HotSpotDetailsGetter { get; }

    public int NormalRiskMetric
    {
      get { return myNormalRiskMetric; }
      // PropertyChanged is raised only on a real change, so an unchanged bound after a refresh
      // sends no notification.
      private set
      {
        if (myNormalRiskMetric == value)
        {
          return;
        }

        myNormalRiskMetric = value;
        OnPropertyChanged(nameof(NormalRiskMetric));
      }
    }

    public int CriticalRiskMetric
    {
      get { return myCriticalRiskMetric; }
      private set
      {
        if (myCriticalRiskMetric == value)
        {
          return;
        }

        myCriticalRiskMetric = value;
        OnPropertyChanged(nameof(CriticalRiskMetric));
      }
    }

    public ICommand LocateHotSpotInCode { get; }
    public PopupWindowContextSource WindowContext { private get; set; }

    #endregion

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region Fields

    private readonly Lifetime myLifetime;
    private readonly IRiskMetricsProvider myRiskMetricsProvider;
    private readonly IThreading myThreading;
    private readonly IEnumerable<IDataRule> myDataRules;
    private readonly HotSpotsCollection myHotSpots = new HotSpotsCollection();

    private int myNormalRiskMetric, myCriticalRiskMetric;

    /// <summary>
    /// Replaced on each refresh; only the latest token can still let its continuation run.
    /// </summary>
    private CancellationTokenSource myUpdateCancellationTokenSource;

    #endregion
  }
}
