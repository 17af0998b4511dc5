/*
 * Puts the solution analysis indicators on the status bar. A round progress control mirrors the
 * inherited State and ProgressFraction. A files-count indicator is shown only while errors, or
 * warnings in warning mode, are present. Click, double-click and context-menu handlers all run
 * through the shell locks queue, most of them under a read lock. Menu items are built from
 * registered actions, which are evaluated against a data context that carries the solution.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  using System.Windows.Forms;

  using JetBrains.Annotations;
  using JetBrains.Application.DataContext;
  using JetBrains.Application.Settings;
  using JetBrains.Application.StdApplicationUI;
  using JetBrains.Application.StdApplicationUI.StatusBars;
  using JetBrains.Application.Threading;
  using JetBrains.Application.UI.Actions.ActionManager;
  using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
  using JetBrains.Application.UI.ActionsRevised;
  using JetBrains.Application.UI.ActionsRevised.Handlers;
  using JetBrains.Application.UI.ActionsRevised.Loader;
  using JetBrains.Application.UI.Components;
  using JetBrains.Application.UI.Controls.JetPopupMenu;
  using JetBrains.Application.UI.Options.OptionsDialog;
  using JetBrains.Application.UI.UIAutomation;
  using JetBrains.DataFlow;
  using JetBrains.Lifetimes;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.DataContext;
  using JetBrains.MelbeTra.Daemon;
  using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
  using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator;
  using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;
  using JetBrains.MelbeTra.Feature.Services.Daemon;
  using JetBrains.MelbeTra.Resources.Shell;
  using JetBrains.UI.RichText;
  using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.NextPrevActions;
  using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
  using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions;
  using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;
  using JetBrains.UI.StdApplicationUI;
  using JetBrains.Util;

  [SolutionComponent]
  internal class StatusBarIndicator : StatusIndicator
  {
    private readonly Lifetime myLifetime;
    private readonly ISolution mySolution;
    private readonly IShellLocks myShellLocks;
    private readonly ISettingsStore mySettingsStore;
    private readonly IActionManager myActionManager;
    private readonly IUIApplication myUiApplication;
    private readonly IStatusBar myStatusBar;

    private readonly ReanalyzeAllFilesAction myReanalyzeAllFilesAction;

    public StatusBarIndicator(Lifetime lifetime, [NotNull] ISolution solution, IShellLocks shellLocks, ISettingsStore settingsStore,
      IUIApplication environment, IActionManager actionman, IStatusBar statusbar)
      : base(lifetime, shellLocks, settingsStore)
    {
      myLifetime = lifetime;
      mySolution = solution;
      myShellLocks = shellLocks;
      mySettingsStore = settingsStore;
      myActionManager = actionman;
      myUiApplication = environment;
      myStatusBar = statusbar;

      // The control is created with Lifetime.Eternal, but its subscriptions and its status bar
      // registration below use the component lifetime, so they end with the component.
      var statusIndicator = new JetStatusBarIndicator(Lifetime.Eternal, null, 900) { Margin = { Value = new Padding(0) } };
      // The tooltip text is built only when requested, so it reflects the state at hover time.
      statusIndicator.TooltipRequested.Advise_Out(lifetime, () => BuildText(TextFor.StatusBar));
      statusIndicator.DoubleClick.Advise(lifetime, OnDoubleClickStatus);

      statusIndicator.ContextMenu.Advise(lifetime, OnContextMenu);

      myStatusBar.Indicators.Add(lifetime, statusIndicator);

      statusIndicator.Content.Value = CreateRoundProgress(lifetime);
      
      var statusBarIndicatorAutomation = new FilesCountStatusIndicatorAutomation(lifetime, environment);
      // The label follows the counts text property for as long as the lifetime lasts.
      FilesErrorsOrWarningsCountsText.FlowInto(lifetime, statusBarIndicatorAutomation.Label);

      var filesCountIndicator = new JetStatusBarIndicator(Lifetime.Eternal, null, 899) {Content = {Value = statusBarIndicatorAutomation}, Cursor = {Value = Cursors.Hand}};
      // Adds three units of horizontal padding on each side to the existing margin.
      filesCountIndicator.Margin.Value += new Padding(3, 0, 3, 0);
      filesCountIndicator.IsHot.FlowInto(lifetime, statusBarIndicatorAutomation.IsHot);
      filesCountIndicator.Click.Advise(lifetime, OnClickFilesCount);

      var isWithErrors = State.Select(lifetime, "IsWithErrors", state => state.Has(IndicatorState.WithErrors));
      // Warnings count only when the warnings mode is Warning and the state has WithWarnings.
      var isWithWarnings = PropertyBinding.CreateAnd(lifetime, IncludeWarningsInSwea.Select(lifetime, "SwaWarningsModeToBool", mode => mode == SweaWarningsMode.Warning), State.Select(lifetime, "IsWithWarnings", state => state.Has(IndicatorState.WithWarnings)));
      // WhenTrue gives a nested lifetime for each period the condition holds, so the indicator is
      // added when it turns true and removed when it turns false. Example: with state WithWarnings
      // but a mode other than Warning, and no WithErrors, the condition is false and the indicator
      // stays hidden.
      PropertyBinding.CreateOr(lifetime, isWithErrors, isWithWarnings).WhenTrue(lifetime, indicatorLifetime => myStatusBar.Indicators.Add(indicatorLifetime, filesCountIndicator));
    }

    private IAutomation CreateRoundProgress(Lifetime lifetime)
    {
      var progress = new RoundProgressStatusControlAutomation(lifetime, myShellLocks);

      // Both flows are bound to the given lifetime, so the progress control stops updating when
      // that lifetime ends.
      State.FlowInto(lifetime, progress.State);
      ProgressFraction.FlowInto(lifetime, progress.ProgressFraction);

      return progress;
    }


    /// <summary>
    /// With the analysis scope set to FILE, a double-click opens the errors view. Otherwise it asks
    /// whether to enable analysis and, on a true answer, sets the scope to FILE application-wide,
    /// so the next double-click opens the view.
    /// </summary>
    private void OnDoubleClickStatus() =>
      myShellLocks.ExecuteOrQueueReadLock(myLifetime, "OnDoubleClickStatus", () =>
      {
        var analysisService = SolutionAnalysisService.GetInstance(mySolution);
        var settingsStore = mySettingsStore.BindToContextTransient(ContextRange.ApplicationWide);
        if (settingsStore.GetValue(HighlightingSettingsAccessor.AnalysisEnabled) == AnalysisScope.FILE)
        {
          ShowErrorsViewExecute();
        }
        else if (analysisService.ShowEnablingAnalysisWarning(myUiApplication.MainWindow.TryGetPrimaryWindow(), myUiApplication.WindowBranding))
        {
          settingsStore.SetValue(HighlightingSettingsAccessor.AnalysisEnabled, AnalysisScope.FILE);
        }
      });

    private void OnClickFilesCount() =>
      myShellLocks.ExecuteOrQueue(myLifetime, "OnClickFilesCount", () => {
        // Runs the go-to-next-error-in-solution action, looked up by its string id, with a null
        // data context.
        var actionDef = myActionManager.Defs.TryGetActionDefById("GotoNextErrorInSolution");
        actionDef.EvaluateAndExecute(myActionManager, null);
      });

    private void OnContextMenu(JetStatusBarIndicator.ContextMenuEventArgs args) =>
      myShellLocks.ExecuteOrQueueReadLock(myLifetime, "OnContextMenu", () => {
      args.ShowMenu((lifetimeMenu, menu) =>
      {
        // The on/off item's text reflects whether solution analysis is enabled when the menu is
        // built.
        var popupText = mySolution.GetComponent<SolutionAnalysisConfiguration>().Enabled.Value
          ? Strings.StopSolutionWideAnalysis_Text
          : Strings.StartSolutionWideAnalysis_Text;

        // The item's own action does nothing; it exists to open a submenu that is filled when it
        // expands.
        var resourceUsageMenuItem = new SimpleMenuItem(Strings.ResourcesUtilizationActionText, SolutionAnalysisThemedIcons.SolutionAnalysisOptions.Id, () => { })
        {
          Style = MenuItemStyle.Enabled | MenuItemStyle.Submenu
        };

        // This subscription lives for the menu lifetime, so it ends when the menu closes.
        resourceUsageMenuItem.Expanded.Advise(lifetimeMenu, ShowResourceUtilizationMenuExecute);
        menu.SetItems(
          CreateMenuItemFromAction<AnalysisOnOffAction>(popupText),
          new SimpleMenuItem(Strings.ShowErrorsView_Text, null, () => myShellLocks.ExecuteOrQueueReadLock(lifetimeMenu, "ShowErrorsView", ShowErrorsViewExecute)),
          CreateMenuItemFromAction<PauseContinueAction>(),
          resourceUsageMenuItem,
          SimpleMenuItem.CreateSeparator(),
          CreateMenuItemFromAction<GotoNextErrorInSolutionAction>(),
          CreateMenuItemFromAction<GotoPrevErrorInSolutionAction>(),
          SimpleMenuItem.CreateSeparator(),
          new SimpleMenuItem(Strings.Customize_Text, null, CustomizeExecute)
        );
      });});

    private void ShowResourceUtilizationMenuExecute([NotNull] ItemExpandedEventArgs eventArgs) =>
      myShellLocks.ExecuteOrQueueReadLock(myLifetime, "Resources utilization context menu", () => {
      // Each utilization level is a separate action, so their texts, icons and availability come
      // from action evaluation.
      eventArgs.Submenu.SetItems(
        CreateMenuItemFromAction<SetResourceUtilizationLowAction>(),
        CreateMenuItemFromAction<SetResourceUtilizationModerateAction>(),
        CreateMenuItemFromAction<SetResourceUtilizationHighAction>(),
        SimpleMenuItem.CreateSeparator(),
        CreateMenuItemFromAction<SetResourceUtilizationHighUntilFinishedAction>());
    });

    /// <summary>
    /// Evaluates the action once, in a temporary data context disposed at the end of the using
    /// block, to get the item's text, icon and availability. A click evaluates it again in a fresh
    /// context under a read lock before executing, so the handler sees the state at click time
    /// rather than at menu-build time.
    /// </summary>
    [NotNull]
    private SimpleMenuItem CreateMenuItemFromAction<TActionNodeClass>(string text = null) 
      where TActionNodeClass : IAction
    {
      IActionDefWithId action = myActionManager.Defs.GetActionDef<TActionNodeClass>();
      using (var lifetimeDefinition = Lifetime.Define())
      {
        IDataContext context = CreateDataContext(lifetimeDefinition.Lifetime);
        var initialized = myActionManager.Handlers.Evaluate(action, context);

        // The text falls back from the argument, to the evaluated text, to a generic string.
        var menuItem = new SimpleMenuItem(text ?? initialized.Text ?? Strings.GuessWhat_Text, initialized.Icon,
          () => myShellLocks.ExecuteOrQueueReadLock(myLifetime, "Executing action",
            () => Lifetime.Using(lifetime =>
            {
              var dataContext = CreateDataContext(lifetime);
              return myActionManager.Handlers.Evaluate(action, dataContext).Execute();
            })));
        // An unavailable action still yields an item, but with the ActionEnabled style bit
        // cleared.
        if (!initialized.IsAvailable)
          menuItem.Style &= ~MenuItemStyle.ActionEnabled;

        return menuItem;
      }
    }

    private void ShowErrorsViewExecute() => mySolution.GetComponent<ISweaViewActivator>().Activate();

    /// <summary>
    /// Each context gets a rule that supplies the solution, so handlers evaluated here can resolve
    /// it from the context.
    /// </summary>
    private IDataContext CreateDataContext(Lifetime lifetime) =>
      myActionManager.DataContexts.CreateWithDataRules(lifetime, DataRules.AddRule("ManuallyAddedBySwa", ProjectModelDataConstants.SOLUTION, mySolution));

    /// <summary>
    /// Opens the options dialog modally on the code inspection settings page.
    /// </summary>
    private void CustomizeExecute() => Shell.Instance.GetComponent<OptionsManager>().ShowOptionsModal("CodeInspectionSettings");
  }
}
