/*
 * Decides whether the continuous testing status bar indicator is shown: the ShowStatusBarIndicator
 * setting must be on and the unit test element repository must hold at least one element. No
 * bindings exist until the unit testing caches task finishes. The wiring then runs on the guarded
 * main-thread scheduler, and until that point IndicatorVisible keeps its initial value.
 */
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Application.Extensions;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.BindableLinq.DataFlow;
using JetBrains.Application.UI.BindableLinq.Extensions;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting.Settings;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Initialization;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels
{
  internal interface IContinuousTestingIndicatorVisibilityDetector
  {
    IProperty<bool> IndicatorVisible { get; }
  }

  [SolutionComponent]
  internal class ContinuousTestingIndicatorVisibilityDetector : IContinuousTestingIndicatorVisibilityDetector
  {
    public ContinuousTestingIndicatorVisibilityDetector(Lifetime lifetime, ILogger logger,
      ISettingsStore settingsStore, ILoadCachesTask unitTestingLoadCachesTask,
      IUnitTestElementRepository unitTestElementRepository, IThreading threading)
    {
      IndicatorVisible = new Property<bool>(lifetime,
        "ContinuousTestingIndicatorVisibilityDetector.IndicatorVisible");
      IndicatorVisible.LogChanges(lifetime, logger);

      // With TaskContinuationOptions.None, this runs whether the caches task completed, faulted or
      // was cancelled.
      unitTestingLoadCachesTask.Task.ContinueWith(
        _ =>
        {
          // If the component's lifetime ended while caches were loading, no settings or repository
          // bindings are created.
          if (lifetime.IsTerminated)
            return;

          logger.Info("Initializing continuous testing indicator");

          var settings =
            settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);
          var isOn = settings.GetValueProperty<ContinuousTestingSettings, bool>(lifetime,
            set => set.ShowStatusBarIndicator);
          var elementsCount = unitTestElementRepository.Elements
            .Count().ToProperty(lifetime);
          // Intermediate property that receives binding updates from any thread before they are
          // forwarded under the guard.
          var indicatorVisibleFreeThreaded = new Property<bool>(lifetime,
            "ContinuousTestingIndicatorVisibilityDetector.IndicatorVisibleFreeThreaded");
          // Setting on with 5 elements gives true, setting on with 0 elements gives false, and
          // setting off gives false for any count.
          PropertyBinding.Create2(lifetime, isOn, elementsCount, indicatorVisibleFreeThreaded,
            (on, count) => on && count > 0);

          // Changes are pushed into the public property under the reentrancy guard, and the
          // current value is copied once directly.
          indicatorVisibleFreeThreaded.FlowIntoGuarded_NoReplay(lifetime, IndicatorVisible,
            threading.ReentrancyGuard);
          IndicatorVisible.Value = indicatorVisibleFreeThreaded.Value;
        },
        CancellationToken.None,
        TaskContinuationOptions.None,
        threading.Tasks.GuardedMainThreadScheduler);
    }

    public IProperty<bool> IndicatorVisible { get; }
  }
}
