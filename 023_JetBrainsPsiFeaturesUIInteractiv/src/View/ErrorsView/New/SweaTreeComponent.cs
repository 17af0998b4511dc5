/*
 * Builds, per solution and on demand, the tree view of solution-wide analysis issues and opens the
 * tool window that hosts it. CreateView wires the pieces together under a read lock: a live
 * binding of the warnings-mode setting, the presenter context, the issue-info cache, an indicator
 * adapter and the tree descriptor. It then hands the same context and cache to both the descriptor
 * and the panel. Tearing down the view's lifetime terminates the descriptor's own lifetime while
 * holding the descriptor's write lock. Activate registers the content factory on the tool-window
 * class and shows it.
 */
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.GroupingEvents;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Feature.Services.Tree.GroupingManagement;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util.Concurrency;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New
{
  /// <summary>
  /// Created on first demand for the solution; the constructor only stores the injected services.
  /// </summary>
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  class SweaTreeComponent
  {
    readonly ISolution mySolution;
    readonly ISolutionAnalysisIndicator myAnalysisIndicator;
    readonly ILazy<ToolWindowManager> myToolWindowManager;
    readonly HighlightingResultsMap myIssueSet;
    readonly IShellLocks myLocks;
    readonly IGroupingEventFactory myGroupingEventFactory;
    readonly NodeChildrenUpdaterFactoryForRichTextLiveModelHolder myNodeChildrenUpdaterFactoryForRichTextLiveModelHolder;
    readonly ITheming myTheming;
    readonly GroupingManager myGroupingManager;
    readonly IActionBarManager myActionBarManager;
    readonly ISettingsStore mySettingsStore;


    public SweaTreeComponent(
      ISolution solution,
      ISolutionAnalysisIndicator analysisIndicator,
      ILazy<ToolWindowManager> toolWindowManager,
      HighlightingResultsMap issueSet, IShellLocks locks,
      [NotNull] IGroupingEventFactory groupingEventFactory,
      [NotNull] NodeChildrenUpdaterFactoryForRichTextLiveModelHolder nodeChildrenUpdaterFactoryForRichTextLiveModelHolder,
      ITheming theming,
      GroupingManager groupingManager,
      IActionBarManager actionBarManager, ISettingsStore settingsStore)
    {
      mySolution = solution;
      myAnalysisIndicator = analysisIndicator;
      myToolWindowManager = toolWindowManager;
      myIssueSet = issueSet;
      myLocks = locks;
      myGroupingEventFactory = groupingEventFactory;
      myNodeChildrenUpdaterFactoryForRichTextLiveModelHolder = nodeChildrenUpdaterFactoryForRichTextLiveModelHolder;
      myTheming = theming;
      myGroupingManager = groupingManager;
      myActionBarManager = actionBarManager;
      mySettingsStore = settingsStore;
    }

    internal UIElement CreateView(Lifetime lifetime)
    {
      // The read lock is held while the context, descriptor and panel are built, and it is
      // released as the view is returned.
      using (ReadLockCookie.Create())
      {
        // The application-wide binding is tied to the view's lifetime, so the context sees later
        // changes to SweaWarningsMode until the view is torn down.
        var sweaWarningsMode = mySettingsStore
          .BindToContextLive(lifetime, ContextRange.ApplicationWide)
          .GetValueProperty(lifetime, (HighlightingSettings key) => key.SweaWarningsMode);
        var mutableErrorsTreePresenterContext = new MutableErrorsTreePresenterContext(lifetime, myIssueSet, sweaWarningsMode, myLocks);
        var issueInfoCache = new IssueInfoCache();

        // The injected indicator must be a SolutionAnalysisIndicatorWrapper or the cast throws;
        // its inner errors-view indicator is wrapped together with the theming service.
        var errorsViewIndicator = new ErrorsViewIndicatorNewAutomation(((SolutionAnalysisIndicatorWrapper) myAnalysisIndicator).ErrorsViewIndicator, myTheming);

        var sweaTreeDescriptor = new SweaTreeDescriptor(
          lifetime,
          mySolution,
          myIssueSet,
          errorsViewIndicator,
          myLocks,
          myGroupingEventFactory,
          myNodeChildrenUpdaterFactoryForRichTextLiveModelHolder,
          myGroupingManager,
          myActionBarManager,
          mutableErrorsTreePresenterContext,
          issueInfoCache
        );
        // Terminating under the descriptor's write lock waits for current holders of its read lock
        // to finish and keeps new readers out during termination.
        lifetime.AddAction(() =>
        {
          using (sweaTreeDescriptor.RwLock.WriteLock.Using())
            // MelbeTra disable once PossibleNullReferenceException
            sweaTreeDescriptor.LifetimeDefinition.Terminate();
        });

        // The panel gets the same context and cache instances as the descriptor, so its data rules
        // and the tree share one issue-info cache and one presenter context.
        return new SweaPanel(lifetime, sweaTreeDescriptor, mutableErrorsTreePresenterContext, issueInfoCache);
      }
    }

    /// <summary>
    /// Resolves the tool-window manager synchronously, then registers, under an eternal lifetime, a
    /// factory that builds the content around this component. Because of that lifetime, no lifetime
    /// termination ever removes the registration.
    /// </summary>
    public void Activate()
    {
      // Shows the tool window registered under the old descriptor class, whose content is this tree.
      var toolWindowClass = myToolWindowManager.GetValueSync().Classes.GetItem<ErrorsViewToolWindowOldDescriptor>();
      toolWindowClass.RegisterEmptyContent(Lifetime.Eternal, _ => new ErrorsViewToolWindowOldContent(this));
      toolWindowClass.Show(true);
    }
  }
}
