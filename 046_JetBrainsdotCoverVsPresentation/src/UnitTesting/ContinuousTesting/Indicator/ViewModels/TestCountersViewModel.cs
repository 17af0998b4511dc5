/*
 * Drives the two counters of the continuous testing indicator from the failed and dirty test
 * counts kept by the maintainer. Each change runs OnTestCountersChanged. When there are failures,
 * they go on the main counter and dirty tests on the additional counter. Otherwise the dirty count
 * moves to the main counter and the additional one is cleared. The click commands ask the
 * maintainer for the next matching test asynchronously, then open its session, select it and
 * navigate to it on the guarded main thread.
 */
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Util;
using JetBrains.Annotations;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.DataFlow;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.dotCover.Vs.Presentation.Resources;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Util.Logging;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels
{
    /// <summary>
    /// Immutable triple of total, failed and dirty test counts.
    /// </summary>
    internal struct FailedAndDirtyTestCounters
    {
        public int Total { get; }
        public int Failed { get; }
        public int Dirty { get; }

        public FailedAndDirtyTestCounters(int total, int failed, int dirty)
        {
            Total = total;
            Failed = failed;
            Dirty = dirty;
        }
    }

    /// <summary>
    /// Creates its two click commands once and hands them out through command properties, whose
    /// values switch between one of these commands and null.
    /// </summary>
    internal class TestCountersViewModel : AAutomation
    {
        private readonly ILogger myLogger;
        private readonly IFailedAndDirtyTestsMaintainer myFailedAndDirtyTestsMaintainer;
        private readonly IUnitTestSessionConductor myUnitTestSessionConductor;
        private readonly IUnitTestNavigator myUnitTestNavigator;
        private readonly IThreading myThreading;
        private readonly DelegateCommand myOnFailedTestsCounterClickCommand;
        private readonly DelegateCommand myOnDirtyTestsCounterClickCommand;

        public TestCountersViewModel(Lifetime lifetime, IFailedAndDirtyTestsMaintainer failedAndDirtyTestsMaintainer,
            IUnitTestSessionConductor unitTestSessionConductor, IUnitTestNavigator unitTestNavigator, IThreading threading)
        {
            myLogger = Logger.GetLogger(GetType());
            myFailedAndDirtyTestsMaintainer = failedAndDirtyTestsMaintainer;
            myUnitTestSessionConductor = unitTestSessionConductor;
            myUnitTestNavigator = unitTestNavigator;
            myThreading = threading;
            myOnFailedTestsCounterClickCommand = new DelegateCommand(OnFailedTestsCounterClick);
            myOnDirtyTestsCounterClickCommand = new DelegateCommand(OnDirtyTestsCounterClick);

            MainCounter = new Property<int>(lifetime, nameof(TestCountersViewModel) + ".MainCounter");
            OnMainCounterClickCommand = new Property<ICommand>(lifetime, nameof(TestCountersViewModel) + ".OnMainCounterClickCommand");
            AdditionalCounter = new Property<int>(lifetime, nameof(TestCountersViewModel) + ".AdditionalCounter");
            // The additional counter only ever shows the dirty count, so its icon is fixed to the
            // dirty test icon.
            AdditionalCounterIcon = ContinuousTestingPrivateThemedIcons.DirtyTest.Id;
            OnAdditionalCounterClickCommand = new Property<ICommand>(lifetime,
                nameof(TestCountersViewModel) + ".OnAdditionalCounterClickCommand");
            OnAdditionalCounterIconDoubleClickCommand = new Property<ICommand>(lifetime,
                nameof(TestCountersViewModel) + ".OnAdditionalCounterIconDoubleClickCommand");

            // Runs for each value the maintainer's counters take while the lifetime lasts; only
            // the failed and dirty counts are passed on, and the total is not used here.
            failedAndDirtyTestsMaintainer.TestCounters.ForEachValue(lifetime,
                (lt, counters) => { OnTestCountersChanged(counters.Failed, counters.Dirty); });
        }

        public IProperty<int> MainCounter { get; }
        public RichTextBlock MainCounterTooltip { get; private set; }
        public IProperty<ICommand> OnMainCounterClickCommand { get; }
        public IProperty<int> AdditionalCounter { get; }
        public RichTextBlock AdditionalCounterTooltip { get; private set; }
        public IProperty<ICommand> OnAdditionalCounterClickCommand { get; }
        public IconId AdditionalCounterIcon { get; }
        public RichTextBlock AdditionalCounterIconTooltip { get; private set; }
        public IProperty<ICommand> OnAdditionalCounterIconDoubleClickCommand { get; }

        private void OnTestCountersChanged(int failedTestsCount, int dirtyTestsCount)
        {
            myThreading.ReentrancyGuard.AssertGuarded();
            // Example: 2 failed and 5 dirty gives main 2 with the failed command and additional 5
            // with the dirty command. 0 failed and 5 dirty gives main 5 with the dirty command,
            // and additional 0 with no command or tooltip.
            if (failedTestsCount > 0)
            {
                MainCounter.Value = failedTestsCount;
                OnMainCounterClickCommand.Value = myOnFailedTestsCounterClickCommand;
                MainCounterTooltip = CreateTestsCounterTooltip(failedTestsCount, "failed");

                AdditionalCounter.Value = dirtyTestsCount;
                // A null command means clicking a zero counter does nothing.
                OnAdditionalCounterClickCommand.Value =
                    dirtyTestsCount > 0 ? myOnDirtyTestsCounterClickCommand : null;
                AdditionalCounterTooltip = CreateTestsCounterTooltip(dirtyTestsCount, "new or outdated");
                // The icon double-click command is set to null in both branches.
                OnAdditionalCounterIconDoubleClickCommand.Value = null;
                AdditionalCounterIconTooltip = CreateTestsCounterTooltip(dirtyTestsCount, "new or outdated");
            }
            else
            {
                MainCounter.Value = dirtyTestsCount;
                OnMainCounterClickCommand.Value =
                    dirtyTestsCount > 0 ? myOnDirtyTestsCounterClickCommand : null;
                MainCounterTooltip = CreateTestsCounterTooltip(dirtyTestsCount, "new or outdated");

                AdditionalCounter.Value = 0;
                OnAdditionalCounterClickCommand.Value = null;
                AdditionalCounterTooltip = null;
                OnAdditionalCounterIconDoubleClickCommand.Value = null;
                AdditionalCounterIconTooltip = null;
            }
        }

        /// <summary>
        /// Returns null for a zero count. For 3 failed tests it holds "3 failed tests." followed by
        /// "Click to navigate to the next failed test."
        /// </summary>
        private static RichTextBlock CreateTestsCounterTooltip(int testsCount, string testsStatusName)
        {
            if (testsCount == 0)
                return null;
            var tooltip = new RichTextBlock();
            tooltip.Add(GetTestsCountString(testsCount, testsStatusName));
            tooltip.Add($"Click to navigate to the next {testsStatusName} test.");
            return tooltip;
        }

        private static string GetTestsCountString(int testsCount, string testsStatusName)
        {
            return $"{testsCount} {testsStatusName} test{(testsCount > 1 ? "s" : "")}.";
        }

        private void OnFailedTestsCounterClick()
        {
            // The task resolves to a pair of session and test element; the two continuations below
            // handle the faulted and successful outcomes separately.
            var task = myFailedAndDirtyTestsMaintainer.GetNextFailedTestAsync();

            // A faulted task is only logged and never navigates; a cancelled task triggers neither
            // continuation.
            task.ContinueWith(t =>
                myLogger.LogAggregatedException(t.Exception, false), TaskContinuationOptions.OnlyOnFaulted);
            // On success this runs on the guarded main-thread scheduler, so opening the session
            // and navigating happen on the main thread inside the guard.
            task.ContinueWith(t =>
                {
                    var session = t.Result.First;
                    var testElement = t.Result.Second;
                    // With no session in the result, the click ends without opening or navigating
                    // anything.
                    if (session == null)
                        return;
                    // Selects the test in the opened session, then tries to navigate to it; the
                    // result of the navigation attempt is ignored.
                    myUnitTestSessionConductor.OpenSession(session).SelectedElement.Value = testElement;
                    myUnitTestNavigator.TryNavigateTo(testElement);
                },
                System.Threading.CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion, myThreading.Tasks.GuardedMainThreadScheduler);
        }

        /// <summary>
        /// Same flow as the failed test click, except that it asks the maintainer for the next new
        /// or outdated test.
        /// </summary>
        private void OnDirtyTestsCounterClick()
        {
            var task = myFailedAndDirtyTestsMaintainer.GetNextDirtyTestAsync();

            task.ContinueWith(t =>
                myLogger.LogAggregatedException(t.Exception, false), TaskContinuationOptions.OnlyOnFaulted);
            task.ContinueWith(t =>
                {
                    var session = t.Result.First;
                    var testElement = t.Result.Second;
                    if (session == null)
                        return;
                    myUnitTestSessionConductor.OpenSession(session).SelectedElement.Value = testElement;
                    myUnitTestNavigator.TryNavigateTo(testElement);
                },
                System.Threading.CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion, myThreading.Tasks.GuardedMainThreadScheduler);
        }
    }
}
