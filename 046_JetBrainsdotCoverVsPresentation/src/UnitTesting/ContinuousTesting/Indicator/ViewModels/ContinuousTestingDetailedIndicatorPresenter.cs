/*
 * Drives the continuous-testing indicator: it chooses the main animated icon, fills a details view
 * model, builds the tooltip and routes double-clicks. The constructor wires reactive properties
 * together. The build-failed flag from BuildPresenter decides whether DetailsViewModel shows
 * failed-build details or the test counters. The running flag from CurrentLaunchesPresenter
 * selects the progress or idle icon set, and GetIndicatorIcon combines that set with the build
 * flag and test counters into MainViewModel's icon. The tooltip and double-click handler read the
 * same counters and build flag when called, and assert the reentrancy guard first, so they must
 * run on the guarded thread.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.Resources;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels.AnimatedIcon;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder;
using JetBrains.MelbeTra.UnitTestExplorer.Actions;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels
{
  [SolutionComponent]
  internal class ContinuousTestingDetailedIndicatorPresenter : IContinuousTestingIndicatorPresenter
  {
    [NotNull] private readonly Lifetime myLifetime;
    [NotNull] private readonly IFailedAndDirtyTestsMaintainer myFailedAndDirtyTestsMaintainer;
    [NotNull] private readonly IActionManager myActionManager;
    [NotNull] private readonly IThreading myThreading;
    [NotNull] private readonly BuildPresenter myBuildPresenter;
    [NotNull] private readonly CurrentLaunchesPresenter myCurrentLaunchesPresenter;

    /// <summary>
    /// Idle icons pair each colour with false and only the test symbol, while the progress set
    /// below passes true plus a status decorator before the symbol; both sets have one entry per
    /// IndicatorState, so lookups in GetIndicatorIcon always find a key.
    /// </summary>
    [NotNull] private readonly IReadOnlyDictionary<IndicatorState, AnimatedIcon.AnimatedIcon>
      myIdleIconsDictionary = new Dictionary<IndicatorState, AnimatedIcon.AnimatedIcon>
      {
        {
          IndicatorState.Success,
          new AnimatedIcon.AnimatedIcon(
            ContinuousTestingPrivateThemedIcons.IndicatorIdleGreen.Id,
            false,
            ContinuousTestingPrivateThemedIcons.UnitTestSymbol.Id)
        },
        {
          IndicatorState.Error,
          new AnimatedIcon.AnimatedIcon(
            ContinuousTestingPrivateThemedIcons.IndicatorIdleRed.Id,
            false,
            ContinuousTestingPrivateThemedIcons.UnitTestSymbol.Id)
        },
        {
          IndicatorState.Indefinite,
          new AnimatedIcon.AnimatedIcon(
            ContinuousTestingPrivateThemedIcons.IndicatorIdleYellow.Id,
            false,
            ContinuousTestingPrivateThemedIcons.UnitTestSymbol.Id)
        }
      };

    [NotNull] private readonly IReadOnlyDictionary<IndicatorState, AnimatedIcon.AnimatedIcon>
      myProgressIconsDictionary =
        new Dictionary<IndicatorState, AnimatedIcon.AnimatedIcon>
        {
          {
            IndicatorState.Success,
            new AnimatedIcon.AnimatedIcon(
              ContinuousTestingPrivateThemedIcons.IndicatorInProgressGreen.Id,
              true,
              ContinuousTestingPrivateThemedIcons.DecoratorSuccess.Id,
              ContinuousTestingPrivateThemedIcons.UnitTestSymbol.Id)
          },
          {
            IndicatorState.Error,
            new AnimatedIcon.AnimatedIcon(
              ContinuousTestingPrivateThemedIcons.IndicatorInProgressRed.Id,
              true,
              ContinuousTestingPrivateThemedIcons.DecoratorFail.Id,
              ContinuousTestingPrivateThemedIcons.UnitTestSymbol.Id)
          },
          {
            IndicatorState.Indefinite,
            new AnimatedIcon.AnimatedIcon(
              ContinuousTestingPrivateThemedIcons.IndicatorInProgressYellow.Id,
              true,
              ContinuousTestingPrivateThemedIcons.DecoratorUnknown.Id,
              ContinuousTestingPrivateThemedIcons.UnitTestSymbol.Id)
          }
        };

    /// <summary>
    /// Returned whenever the total test count is zero, whatever the build state or running
    /// launches.
    /// </summary>
    [NotNull] private readonly AnimatedIcon.AnimatedIcon myNoTestsIcon =
      new AnimatedIcon.AnimatedIcon(
        ContinuousTestingPrivateThemedIcons.IndicatorDisabled.Id,
        false,
        ContinuousTestingPrivateThemedIcons.UnitTestSymbol.Id);

    public ContinuousTestingDetailedIndicatorPresenter(
      [NotNull] Lifetime lifetime,
      [NotNull] IFailedAndDirtyTestsMaintainer failedAndDirtyTestsMaintainer,
      [NotNull] IContinuousTestingIndicatorVisibilityDetector indicatorVisibilityDetector,
      [NotNull] IUnitTestSessionRepository unitTestSessionRepository,
      [NotNull] IUnitTestSessionConductor unitTestSessionConductor,
      [NotNull] IUnitTestNavigator unitTestNavigator,
      [NotNull] ISolutionBuilder solutionBuilder,
      [NotNull] ISolutionBuilderEventNavigationService solutionBuilderEventNavigationService,
      [NotNull] IActionManager actionManager,
      [NotNull] ITheming theming,
      [NotNull] IThreading threading)
    {
      myLifetime = lifetime;
      myFailedAndDirtyTestsMaintainer = failedAndDirtyTestsMaintainer;
      myActionManager = actionManager;
      myThreading = threading;

      Visible = indicatorVisibilityDetector.IndicatorVisible;
      
      // The session repository query runs only the first time Visible becomes true within this
      // lifetime, and it is started as a task scheduled on the main guard rather than run inline
      // in the callback.
      Visible.WhenTrueOnce(
        lifetime,
        () =>
        {
          threading.Tasks
                   .StartNew(
                     lifetime,
                     Scheduling.MainGuard,
                     () => unitTestSessionRepository.Query());
        });

      var mainViewModel = new AnimatedIconViewModel(lifetime);
      MainViewModel = mainViewModel;
      DetailsViewModel = new Property<IAutomation>(lifetime, "ContinuousTestingDetailedIndicatorPresenter.DetailsViewModel");

      myBuildPresenter = new BuildPresenter(
        lifetime,
        solutionBuilder,
        solutionBuilderEventNavigationService,
        actionManager,
        theming,
        threading);
      
      myCurrentLaunchesPresenter = new CurrentLaunchesPresenter(
        lifetime,
        unitTestSessionRepository,
        threading);

      var testCountersViewModel = new TestCountersViewModel(
        lifetime,
        myFailedAndDirtyTestsMaintainer,
        unitTestSessionConductor,
        unitTestNavigator,
        threading);

      // Each BuildFailed value gets its own lifetime; when it is true, the failed-build details
      // flow into DetailsViewModel only within that lifetime, and when it is false the test
      // counters view model is assigned directly.
      myBuildPresenter.BuildFailed.ForEachValue(
        lifetime,
        (buildStateLifetime,
          buildFailed) =>
        {
          // The callback assumes it runs under the reentrancy guard, because it writes
          // DetailsViewModel.
          threading.ReentrancyGuard.AssertGuarded();

          if (buildFailed)
            myBuildPresenter.FailedBuildDetailsViewModel.FlowInto(
              buildStateLifetime,
              DetailsViewModel);
          else
            DetailsViewModel.Value = testCountersViewModel;
        });

      // Holds whichever icon set matches the current running state, so the binding below reacts to
      // launches starting or stopping as well as to build and counter changes.
      var iconsDictionary = new Property<IReadOnlyDictionary<IndicatorState, AnimatedIcon.AnimatedIcon>>(lifetime, "ContinuousTestingDetailedIndicatorPresenter.IconsDictionary");
      myCurrentLaunchesPresenter.AreRunning.FlowInto(
        lifetime,
        iconsDictionary,
        areRunning => areRunning ? myProgressIconsDictionary : myIdleIconsDictionary);
      // The main icon is produced by GetIndicatorIcon from the build flag, the test counters and
      // the current icon set, and is written into mainViewModel.Icon.
      PropertyBinding.Create3(
        lifetime,
        myBuildPresenter.BuildFailed,
        failedAndDirtyTestsMaintainer.TestCounters,
        iconsDictionary,
        mainViewModel.Icon,
        GetIndicatorIcon);
    }

    /// <summary>
    /// Checks run in priority order: no tests, then error (build failed or any failed test), then
    /// indefinite (dirty tests), then success. Example: Total 5, Failed 0, Dirty 2, build fine,
    /// launches running gives the progress yellow icon with the unknown decorator; the same counts
    /// with Failed 1 give the red one.
    /// </summary>
    [NotNull]
    private AnimatedIcon.AnimatedIcon GetIndicatorIcon(
      bool buildFailed,
      FailedAndDirtyTestCounters testCounters,
      IReadOnlyDictionary<IndicatorState, AnimatedIcon.AnimatedIcon> iconsDictionary)
    {
      if (testCounters.Total == 0)
        return myNoTestsIcon;

      if (buildFailed || testCounters.Failed > 0)
        return iconsDictionary[IndicatorState.Error];

      if (testCounters.Dirty > 0)
        return iconsDictionary[IndicatorState.Indefinite];

      return iconsDictionary[IndicatorState.Success];
    }

    public IProperty<bool> Visible { get; }
    public IAutomation MainViewModel { get; }

    public RichTextBlock MainViewTooltip
    {
      get
      {
        // Reads state shared with the reactive callbacks, so it must be called under the
        // reentrancy guard.
        myThreading.ReentrancyGuard.AssertGuarded();
        
        var result = new RichTextBlock();

        var testCounters = myFailedAndDirtyTestsMaintainer.TestCounters.Value;
        // With no tests at all, the build and launch lines are skipped and only the explorer hint
        // is shown.
        if (testCounters.Total == 0)
        {
          result.Add("No test results.");
          result.Add("Double-click to open Unit Test Explorer");
          return result;
        }

        foreach (var statusLine in myBuildPresenter.GetTooltipLines())
          result.Add(statusLine);

        foreach (var statusLine in myCurrentLaunchesPresenter.GetTooltipLines())
          result.Add(statusLine);

        // The failed/dirty summary is added only when no launch is running and the build has not
        // failed; otherwise only the build and launch lines appear.
        if (!myCurrentLaunchesPresenter.AreRunning.Value
            && !myBuildPresenter.BuildFailed.Value)
        {
          // A null plural suffix formats as empty text: Failed 1 gives "1 failed test", Failed 3
          // gives "3 failed tests".
          if (testCounters.Failed > 0)
            result.Add(
              string.Format(
                "{0} failed test{1}",
                testCounters.Failed,
                testCounters.Failed > 1 ? "s" : null));
          else
          {
            result.Add("No failed tests.");

            // Dirty counts are mentioned only when nothing has failed.
            if (testCounters.Dirty > 0)
              result.Add(
                string.Format(
                  "{0} new or outdated test{1}",
                  testCounters.Dirty,
                  testCounters.Dirty > 1 ? "s" : null));
          }
        }

        // This hint matches the branch HandleMainViewDoubleClick takes when tests exist.
        result.Add(myBuildPresenter.BuildFailed.Value
          ? "Double-click to open Build Results"
          : "Double-click to open Unit Test Sessions");

        return result;
      }
    }

    /// <summary>
    /// Uses the same priority as the tooltip: no tests opens the Unit Test Explorer, a failed build
    /// opens build results, anything else opens unit test sessions.
    /// </summary>
    public void HandleMainViewDoubleClick()
    {
      myThreading.ReentrancyGuard.AssertGuarded();

      var testCounters = myFailedAndDirtyTestsMaintainer.TestCounters.Value;

      if (testCounters.Total == 0)
        myActionManager.ExecuteActionGuarded<ShowUnitTestExplorerAction>(myLifetime);
      else if (myBuildPresenter.BuildFailed.Value)
        myActionManager.ExecuteActionGuarded<ShowBuildResultsBrowserWindowActionHandler>(myLifetime);
      else
        myActionManager.ExecuteActionGuarded<ShowUnitTestSessionsAction>(myLifetime);
    }

    public IProperty<IAutomation> DetailsViewModel { get; }

    /// <summary>
    /// Keys for the idle and progress icon dictionaries; the no-tests case uses a separate icon
    /// instead of a key.
    /// </summary>
    private enum IndicatorState
    {
      Success,
      Error,
      Indefinite
    }
  }
}
