/*
 * Shows the events of one build session as a browsable tree of occurrences. Solution-level and
 * per-project events are merged, ordered by timestamp, filtered by a domain predicate and an
 * importance threshold, and counted by kind. The constructor defers Init until all documents are
 * committed. Init wires presentation, picks a default kind filter from the counts, and routes kind
 * filter changes and Refresh calls into one rebuild signal. Each rebuild first shows a progress
 * placeholder, then hands the events to an evaluation client through the async commit service, and
 * results come back through SetResultsSafety.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.I18n;
using JetBrains.Application.Icons.Animation;
using JetBrains.Application.Progress;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.Progress;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;
using JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors;
using JetBrains.MelbeTra.Feature.Services.Navigation.Requests;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.SectionsManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Collections;
using JetBrains.Util.Logging;
using IThreading = JetBrains.Application.Threading.IThreading;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
  public class SolBuildEventsBrowserDescriptor : OccurrenceBrowserDescriptor, IRestorableDescriptor
  {
    [NotNull] readonly IPsiServices myPsiServices;
    /// <summary>
    /// Filled once by Init_SelectDefaultKindFilter and read by HasSignificantEvents and
    /// GetSectionTitle. The counts cover events after the domain and priority filters, not after
    /// the kind filter or ShowWarnings.
    /// </summary>
    readonly Dictionary<SolBuildEventKind, int> myCounts = new Dictionary<SolBuildEventKind, int>();
    readonly ISettingsStore mySettings;
    [NotNull] readonly IShellLocks myThreading;
    [NotNull] readonly ISolution mySolution;
    [NotNull] readonly Func<SolBuildEvent, BuildSessionProject, bool> myFuncDomainFilter
      = JetFunc<SolBuildEvent, BuildSessionProject>.True;
    [NotNull] readonly Func<SolBuildEvent, bool> myFuncPriorityFilter = JetFunc<SolBuildEvent>.True;
    readonly TogglingFilter<SolBuildEventKind> myKindFilter = new TogglingFilter<SolBuildEventKind>();
    readonly ISimpleSignal myNeedRefreshSignal;
    readonly Lifetime myLifetime;
    public readonly BuildSession Session;
    private bool myShowWarnings;
    private readonly TreeSectionModel myModel = new TreeSectionModel();
    /// <summary>
    /// Reads myCounts, which stays empty until the deferred Init has run.
    /// </summary>
    public bool HasSignificantEvents => myCounts.TryGetValue(SolBuildEventKind.Error) > 0;

    public TogglingFilter<SolBuildEventKind> KindFilter => myKindFilter;

    public bool ShowWarnings
    {
      get { return myShowWarnings; }
      set
      {
        // Only a real change triggers Refresh, so assigning the current value causes no rebuild.
        if (myShowWarnings == value)
          return;
        myShowWarnings = value;
        Refresh();
      }
    }

    [NotNull]
    private IEnumerable<EventWithContext> GetEventsFilteredButKind()
    {
      // Non-project events get a null BuildProject and use the solution itself as their container.
      var buildLog = Session.BuildEventsNonProject
        .Select(evt => new EventWithContext
        {
          Event = evt,
          BuildProject = null,
          Container = Solution
        })
        .Concat(
          Session.Projects.SelectMany(projdata => projdata.BuildEvents.Select(evt =>
          {
            var target = new EventWithContext
            {
              Event = evt,
              BuildProject = projdata
            };
            // The project is matched by its full path, and the solution is used when no project in
            // it matches.
            var projectModelElement = Solution.TryGetProjectByFullPath(projdata.FullPath.ToVirtualFileSystemPath()) ?? Solution;
            target.Container = projectModelElement;
            return target;
          }))).OrderBy(item => item.Event.TimeStamp)
        .Where(item => myFuncDomainFilter(item.Event, item.BuildProject))
        .Where(item => myFuncPriorityFilter(item.Event));
      // The query is lazy, so each enumeration rereads the session's current events. The timestamp
      // ordering is applied before both filters.
      return buildLog;
    }

    public SolBuildEventsBrowserDescriptor(Lifetime lifetime, [NotNull] BuildSession session, [NotNull] ISolution solution,
      [NotNull] Func<SolBuildEvent, BuildSessionProject, bool> funcDomainFilter, [NotNull] IPsiServices psiServices,
      [NotNull] ISettingsStore settings, [NotNull] IShellLocks threading, [NotNull] UITaskExecutor uiTaskExecutor) : base(solution)
    {
      if (session == null)
        throw new ArgumentNullException(nameof(session));
      if (solution == null)
        throw new ArgumentNullException(nameof(solution));
      if (funcDomainFilter == null)
        throw new ArgumentNullException(nameof(funcDomainFilter));
      if (settings == null)
        throw new ArgumentNullException(nameof(settings));
      if (threading == null)
        throw new ArgumentNullException(nameof(threading));
      if (uiTaskExecutor == null)
        throw new ArgumentNullException(nameof(uiTaskExecutor));
      myLifetime = lifetime;
      Session = session;
      mySolution = solution;
      myFuncDomainFilter = funcDomainFilter;
      myPsiServices = psiServices;
      mySettings = settings;
      myThreading = threading;
      myNeedRefreshSignal = new SimpleSignal(lifetime, "needRefreshSignal");
      // Read once here, so later changes to the setting do not affect this instance. An event
      // passes when its Importance is at most this value: with a setting of 2, events of
      // importance 1 and 2 pass and 3 is dropped.
      var importance = settings.GetValue(solution.ToDataContext(), (SolBuilderDuoSettings s) => s.RequiredBuildEventImportance);
      myFuncPriorityFilter = evt => evt.Importance <= importance;
      // Callers must already be inside the reentrancy guard.
      threading.ReentrancyGuard.AssertGuarded();
      // Init runs only after every document is committed, so counts, filters and results may
      // appear after the constructor returns.
      psiServices.Files.ExecuteAfterCommitAllDocuments(() =>
      {
        Init(threading, settings, solution, uiTaskExecutor);
      });

      Title.Value = Strings.BuildResults_Text;
    }
    
    private void Init(IShellLocks threading, ISettingsStore settings, [NotNull] ISolution solution, [NotNull] UITaskExecutor uiTaskExecutor)
    {
      // Each step is wrapped separately, so an exception in one is logged and the next still runs.
      // The order matters because the counts gathered by the second step pick the filter the third
      // step starts with.
      Logger.Catch(() => Init_BindOccurrencePresentation());
      Logger.Catch(() => Init_SelectDefaultKindFilter());
      Logger.Catch(() => Init_SetItemsOnFilterChange(threading, settings, solution, uiTaskExecutor));
    }

    private static readonly IconId ourWaitingIcon = new RotatedIconId(CommonThemedIcons.ProgressIndefinite.Id);

    private void Init_BindOccurrencePresentation()
    {
      Presenter.Present<BuildEventOccurrence>((value, item, node, state) =>
      {
        item.RichText = BuildEventOccurrencePresenter.GetRichText(value);
        item.Images.Add(BuildEventOccurrencePresenter.GetIcon(value));
      });
      // The placeholder node shows indefinite-progress text and a rotating icon until real results
      // replace it.
      Presenter.Present<TempBuildBrowserNode>((value, item, node, state) =>
      {
        item.RichText = GetTempNodeText(value.Progress.Value);
        item.Images.Add(ourWaitingIcon);
        // The presenter runs on each rendering of the placeholder, and this flag limits the
        // progress subscription to one per descriptor.
        if (mySubscribedToTempNode)
          return;
        mySubscribedToTempNode = true;
        // Each non-null progress value rewrites the text and requests a structure update; null
        // values are skipped.
        value.Progress.ForEachValue(myLifetime, (lifetime, v) =>
        {
          if (v.HasValue)
          {
            double val = v.Value;
            item.RichText = GetTempNodeText(val);
            RequestUpdate(UpdateKind.Structure, false);
          }
        });
      });
    }

    private bool mySubscribedToTempNode;

    private static string GetTempNodeText(double? progress)
    {
      // A known progress value fills the formatted text, and null gives the plain preparing text.
      return progress.HasValue
        ? Strings.PrepareBuildResults__Text.Format(progress.Value)
        : Strings.PrepareBuildResults_Text;
    }

    private void Init_SelectDefaultKindFilter()
    {
      // Counts every domain- and priority-filtered event by kind.
      foreach (var item in GetEventsFilteredButKind())
        myCounts[item.Event.Kind] = myCounts.TryGetValue(item.Event.Kind) + 1;
      // With errors present only errors are shown and warnings hidden. With only warnings, errors
      // and warnings are shown. Otherwise every kind is shown. Example: 2 errors and 5 warnings
      // select Error alone and set ShowWarnings to false.
      var hasError = myCounts.TryGetValue(SolBuildEventKind.Error) > 0;
      ShowWarnings = !hasError;
      if (hasError)
        KindFilter.SetExclusively(SolBuildEventKind.Error);
      else if (myCounts.TryGetValue(SolBuildEventKind.Warning) > 0)
        KindFilter.SetExclusively(SolBuildEventKind.Error, SolBuildEventKind.Warning);
      else
        KindFilter.SetExclusively(TogglingFilter<SolBuildEventKind>.EverythingInEnum);
    }

    private void Init_SetItemsOnFilterChange(IShellLocks threading, ISettingsStore settings,[NotNull] ISolution solution, [NotNull] UITaskExecutor uiTaskExecutor)
    {
      // The single rebuild trigger, fed by kind filter changes and by Refresh.
      var setResults = new SimpleSignal("SetResults");

      setResults.Advise(myLifetime, () =>
      {
        // The rebuild runs under a read lock, queued if the lock cannot be taken right away.
        threading.ExecuteOrQueueReadLock(myLifetime, "SetResults", () =>
        {
          var documentForFileCache = new BuildEventOccurrence.DocumentForFileCache();
          // The members flag is included only when the grouping setting is on, and is 0 otherwise.
          var membersMode = settings.GetValue(solution.ToDataContext(),
            (BuildResultsBrowserSettings s) => s.GroupBuildResultsByMembers)
            ? BuildEventOccurrence.FeatureFlags.GroupBuildResultsByMembers
            : 0;
          var filteredEvents = GetEventsFilteredButKind().ToList();
          // With ShowWarnings off, only Error events go to the evaluation client.
          var source = !ShowWarnings
            ? (IEnumerable<EventWithContext>) filteredEvents.Where(x => x.Event.Kind == SolBuildEventKind.Error)
            : (IEnumerable<EventWithContext>) filteredEvents;
          List<IOccurrence> progress = new List<IOccurrence>()
          {
            new TempBuildBrowserNode(solution, Progress)
          };
          // Shows the progress placeholder at once; the evaluation client's results later replace
          // it.
          SetResults(progress);
          var component = solution.GetComponent<IAbstractAsyncCommitService>();
          var progressProperty = new Property<double?>(myLifetime, nameof(SolBuildEventsBrowserDescriptor) + "::progress");
          // Copies the internal progress into the visible Progress property through a grouped
          // event with a 1000 ms delay, so frequent reports do not redraw on every change.
          var updateEvent = threading.GroupingEvents[Rgc.Guarded]
            .CreateEvent(myLifetime, "UpdateBuildStateAsync", 1000.Milliseconds(), () => { Progress.Value = progressProperty.Value; });
          progressProperty.Change.Advise(myLifetime, () =>
          {
            updateEvent.FireIncomingDontProlongate();
          });
          // SetResultsSafety is the callback through which evaluated occurrences come back.
          var transaction = new SolBuildEventsEvaluationClient(myLifetime, progressProperty, threading, component, source, documentForFileCache, membersMode, SetResultsSafety);
          component.RequestCommit(transaction);
        });
      });

      // Kind filter additions and removals reach setResults deferred rather than synchronously.
      KindFilter.Effective.AddRemove.FlowDeferredInto(setResults);
      myNeedRefreshSignal.FlowInto(myLifetime, setResults);
    }
    /// <summary>
    /// Waits for a full commit, then rechecks under the read lock. If documents became uncommitted
    /// in between, it schedules itself again and repeats until it finds them all committed.
    /// </summary>
    private void SetResultsSafety(ICollection<IOccurrence> occurences) => myPsiServices.Files.ExecuteAfterCommitAllDocuments(() =>
    {
      myThreading.ExecuteOrQueueReadLock(myLifetime, nameof(SolBuildEventsBrowserDescriptor) + "::" + nameof(SetResultsSafety), () =>
      {
        if (myPsiServices.Files.AllDocumentsAreCommitted)
          SetResults(occurences);
        else
          SetResultsSafety(occurences);
      });
    });

    public void Refresh()
    {
      myNeedRefreshSignal.Fire();
    }

    /// <summary>
    /// Beyond the base behaviour, every occurrence section is wrapped as a tree section with the
    /// same summary title, and a structure update is requested.
    /// </summary>
    protected override void SetResults(ICollection<IOccurrence> items, IProgressIndicator indicator = null, bool mergeKinds = true)
    {
      // Sets a universal compilation context for this block only when none is already set.
      using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet())
      {
        base.SetResults(items, indicator, mergeKinds);
        var title = GetSectionTitle();
        var treeSections = new List<TreeSection>();
        foreach (var item in OccurrenceSections)
          treeSections.Add(new TreeSection(item.Model, title));
        myModel.Sections = treeSections;
        RequestUpdate(UpdateKind.Structure, true);
      }
    }

    public override string ActionBarID => "SolBuilderDuo.EventsView.ActionBar";

    public override TreeModel Model => myModel;

    [NotNull]
    public override ISolution Solution => mySolution;

    protected override int DefaultGroupingIndex
    {
      get
      {
        // Clamps the stored index to the last grouping: a stored 5 with 3 groupings gives 2. The
        // getter reads through the solution's data context, while the setter writes through an
        // empty data context.
        return Math.Min(mySettings.GetValue(Solution.ToDataContext(),
          (BuildResultsBrowserSettings s) => s.MruFindResultsGroupingIndex), Groupings.Count - 1);
      }
      set => mySettings.SetValue(mySettings.DataContexts.Empty, (BuildResultsBrowserSettings s) => s.MruFindResultsGroupingIndex, value);
    }

    /// <summary>
    /// Recreates a descriptor with the same lifetime, session and domain filter. The services are
    /// fetched from Shell, and the importance threshold is read again from settings.
    /// </summary>
    public SearchRequestRestorePoint CreateRestorePoint() => new SearchRequestRestorePoint(
      request =>
        new SolBuildEventsBrowserDescriptor(myLifetime, Session, Solution, myFuncDomainFilter, Solution.GetPsiServices(),
          Shell.Instance.GetComponent<ISettingsStore>(), Shell.Instance.GetComponent<IShellLocks>(), Shell.Instance.GetComponent<UITaskExecutor>()), null,
      Title.Value);


    public bool ShouldBeUnloaded => true;

    /// <summary>
    /// Cancellation wins first, then success versus failure, and within each, errors take
    /// precedence over warnings. Example: a failed build with 0 errors and 3 warnings gives the
    /// failed-with-warnings text formatted with 3.
    /// </summary>
    private string GetSectionTitle()
    {
      var numberOfErrors = myCounts.TryGetValue(SolBuildEventKind.Error);
      var numberOfWarnings = myCounts.TryGetValue(SolBuildEventKind.Warning);
      var hasErrors = numberOfErrors > 0;
      var hasWarnings = numberOfWarnings > 0;
      if (Session.HasCancelled)
        return Strings.BuildCancelled_Text;
      if (Session.Succeeded)
      {
        if (hasErrors)
          return Strings.BuildSucceededWith_Errors_Text.Format(numberOfErrors);
        return hasWarnings
          ? Strings.BuildSucceeded_Warnings_Text.Format(numberOfWarnings)
          : Strings.BuildSucceeded_Text;
      }
      if (hasErrors)
        return Strings.BuildFailed_Errors_Text.Format(numberOfErrors);
      return hasWarnings
        ? Strings.BuildFailed_Warnings_Text.Format(numberOfWarnings)
        : Strings.BuildFailedWithoutErrors_Text;
    }
  }
}
