/*
 * Collects a set of unit tests, each paired with its session, from a caller-supplied asynchronous
 * collector and turns each into a row model with presentation text, status icon, short message and
 * exception text read from the result manager. New rows go to a buffer, and a grouping event moves
 * them into the observable list in batches, with failed tests placed on top. When the collector
 * task completes, a final flush sets the caption, search box visibility and collecting flag. The
 * buffer, list, map and counters are guarded by one lock, because additions, background search
 * passes and data-context queries can run on other threads. Data rules give actions all, outdated
 * or selected tests, grouped by session.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.Utils;
using JetBrains.Common.Util.ViewModel;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.DataContext;
using JetBrains.PsiFeatures.UIInteractive.Core.StackTraces;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Criteria;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Text;
using JetBrains.Threading;
using JetBrains.UI;
using JetBrains.UI.Controls;
using JetBrains.UI.DataContext;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.UI.TextHighlighting.Attached;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.Util.DataStructures;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.ViewModels
{
    /// <summary>
    /// Exposes the properties, commands and signals that the popup view binds to, and raises
    /// signals the view must handle to open child windows and sessions.
    /// </summary>
    public class TestsViewModel : AAutomation
    {
        /// <summary>
        /// The comparison is strict, so 15 tests keep the search box hidden and 16 show it.
        /// </summary>
        private const int ShowSearchBoxTestsCountLimit = 15;

        private readonly Lifetime myLifetime;
        /// <summary>
        /// Guards the buffer, the visible list, the view-model-to-test map and both counters.
        /// </summary>
        private readonly object myLock = new object();
        private readonly BuildCaptionDelegate myBuildCaption;
        private readonly IUnitTestResultManager myUnitTestResultManager;
        private readonly IUnitTestNavigator myUnitTestNavigator;
        private readonly StackTraceSessionFactory myStackTraceSessionFactory;
        private readonly IShellLocks myShellLocks;
        /// <summary>
        /// Set on the main thread once the collector task has finished; until then flushes update
        /// only the list, and the delayed placeholder caption may appear.
        /// </summary>
        private bool myTestsCollected;

        /// <summary>
        /// Incremented per added test inside the lock and passed to the caption builder together
        /// with the total count.
        /// </summary>
        private int myFailedTestsCount;
        private int myOutdatedTestsCount;
        private readonly ListChangingNotifier<TestViewModel> myTestViewModels;

        /// <summary>
        /// Holds the rows created since the last flush; it is cleared after each flush so no row is
        /// added twice.
        /// </summary>
        private readonly ICollection<TestViewModel> myTestViewModelsBuffer;
        private readonly GroupingEvent myTestViewModelsAddedGroupingEvent;

        /// <summary>
        /// Maps each row back to its test and session for navigation and data rules; entries are
        /// added per test and never removed.
        /// </summary>
        private readonly IDictionary<TestViewModel, Pair<IUnitTestElement,IUnitTestSession>> myViewModelsToTestsMap;

        /// <summary>
        /// Starting a new search terminates the previous search's lifetime, which cancels its
        /// background pass.
        /// </summary>
        private readonly SequentialLifetimes mySearchLifetimes;

        public TestsViewModel(Lifetime lifetime,
            CollectTestsAsyncDelegate collectTestsAsync,
            BuildCaptionDelegate buildCaption,
            Func<IList<IDataRule>> getDataRules,
            string toolbarActionGroupId,
            IActionBarManager actionBarManager,
            IUnitTestResultManager unitTestResultManager,
            IUnitTestNavigator unitTestNavigator,
            StackTraceSessionFactory stackTraceSessionFactory,
            IShellLocks shellLocks)
        {
            myLifetime = lifetime;
            myBuildCaption = buildCaption;
            myUnitTestResultManager = unitTestResultManager;
            myUnitTestNavigator = unitTestNavigator;
            myStackTraceSessionFactory = stackTraceSessionFactory;
            myShellLocks = shellLocks;

            // The sink handed to the collector; each pair added to it raises AddRemove, which is
            // how collected tests reach OnTestAdded.
            var testsCollectionEvent = new CollectionEvents<Pair<IUnitTestElement,IUnitTestSession>>(lifetime, "TestsViewModel.Tests", new ChunkHashSet<Pair<IUnitTestElement,IUnitTestSession>>())
            {
                SuppressItemErrors = true
            };

            myTestViewModels = new ListChangingNotifier<TestViewModel>(new List<TestViewModel>());
            myViewModelsToTestsMap = new ChunkHashMap<TestViewModel, Pair<IUnitTestElement,IUnitTestSession>>();

            testsCollectionEvent.AddRemove.Advise(lifetime, args =>
            {
                // Only additions are handled, so a pair removed from the sink stays in the list.
                if (args.IsAdding)
                    OnTestAdded(args.Value);
            });

            myTestViewModelsBuffer = new Collection<TestViewModel>();
            // Batches flushes so that a burst of added tests produces a few list changes, about
            // 200 ms apart, instead of one per test.
            myTestViewModelsAddedGroupingEvent = shellLocks.CreateGroupingEvent(lifetime, "TestsViewModel.TestViewModelsAdded", TimeSpan.FromMilliseconds(200), OnTestViewModelsAdded);

            // Starts true and becomes false only in the final flush after collection has finished.
            CollectingData = new Property<bool>(lifetime, "TestsViewModel.CollectingData", true);
            Caption = new Property<RichText>(lifetime, "TestsViewModel.Caption", RichText.Empty);
            ShowSearchBox = new Property<bool>(lifetime, "TestsViewModel.ShowSearchBox");

            mySearchLifetimes = new SequentialLifetimes(lifetime);
            SearchCommand = new DelegateCommand<string>(OnSearchTextUpdated);
            SearchHighlighter = new Property<IHighlighter?>(lifetime, "TestsViewModel.SearchHighlighter");
            SearchInProgress = new Property<bool>(lifetime, "TestsViewModel.SearchInProgress");

            // The continuation runs however the task ended and uses the guarded main-thread
            // scheduler; it drops any pending grouped flush and flushes at once, so the last rows
            // and the caption appear without the 200 ms wait.
            collectTestsAsync(lifetime, testsCollectionEvent).ContinueWith(t =>
            {
                myTestsCollected = true;

                myTestViewModelsAddedGroupingEvent.CancelIncoming();
                OnTestViewModelsAdded();
            }, CancellationToken.None, TaskContinuationOptions.None, shellLocks.Tasks.GuardedMainThreadScheduler);

            // If collection is still running after ProgressBarDelay (3000 ms), a placeholder
            // caption is shown; the final flush later replaces it.
            shellLocks.QueueAt(lifetime, "TestsViewModel.ProgressBarDelay", TimeSpan.FromMilliseconds(ProgressBarDelay), () =>
            {
                if (!myTestsCollected)
                    Caption.Value = "Obtaining information...";
            });

            NavigateToTestCommand = new DelegateCommand<TestViewModel>(NavigateToTest);
            ShowTestExceptionCommand = new DelegateCommand<ShowTestExceptionCommandParameter>(ShowTestException);

            ShowChildWindowRequested = new Signal<ShowChildWindowRequestedEventArgs>(lifetime, "TestsViewModel.ShowChildWindowRequested");
            OpenSessionRequested = new Signal<OpenSessionRequestedEventArgs>(lifetime, "TestsViewModel.OpenSessionRequested");

            Toolbar = new ActionBarAutomation(actionBarManager, toolbarActionGroupId);
            ShowToolbar = new Property<bool>(lifetime, "TestsViewModel.ShowToolbar");

            // The rule values are computed only when a data context asks for them; only the
            // selected-tests rule marks its tests as explicit, and the caller's own rules are
            // appended after the three built-in ones.
            GetDataRules = (_, args) =>
            {
                args.DataRules
                    .AddRule("TestsViewModel.AllTests", PopupTestsViewerDataConstants.All_TESTS, context => TryGetAllTestsForDataContext())
                    .AddRule("TestsViewModel.AllOutdatedTests", PopupTestsViewerDataConstants.All_OUTDATED_TESTS, context => TryGetAllOutdatedTestsForDataContext())
                    .AddRule("TestsViewModel.SelectedTests", PopupTestsViewerDataConstants.SELECTED_TESTS, context => TryGetSelectedTestsForDataContext())
                    .AddRange(getDataRules());
            };
        }

        /// <summary>
        /// A row missing from the map does nothing. The session-open signal is raised before
        /// navigation, and both run on the main thread through ExecuteOrQueue.
        /// </summary>
        private void NavigateToTest([NotNull] TestViewModel testViewModel)
        {
            Pair<IUnitTestElement,IUnitTestSession> test;
            lock (myLock)
            {
                if (!myViewModelsToTestsMap.TryGetValue(testViewModel, out test))
                    return;
            }

            myShellLocks.ExecuteOrQueue(myLifetime, "TestsViewModel.NavigateToTest", () =>
            {
                OpenSessionRequested.Fire(new OpenSessionRequestedEventArgs(test.Second, test.First));
                myUnitTestNavigator.TryNavigateTo(test.First);
            });
        }

        private void ShowTestException(ShowTestExceptionCommandParameter commandParameter)
        {
            // The child view model lives on the parameter's lifetime, so terminating that
            // definition when the child window closes also ends the view model.
            var viewModel = new TestExceptionViewModel(commandParameter.LifetimeDefinition.Lifetime, commandParameter.ExceptionText, myStackTraceSessionFactory, myShellLocks);
            var args = new ShowChildWindowRequestedEventArgs(commandParameter.LifetimeDefinition, commandParameter.AnchoringRect, commandParameter.Dispositions, viewModel);
            ShowChildWindowRequested.Fire(args);
        }

        /// <summary>
        /// The same text drives both the highlighting of visible rows and the background filter
        /// pass.
        /// </summary>
        private void OnSearchTextUpdated(string searchText)
        {
            UpdateSearchHighlighter(searchText);
            SearchTestsAsync(searchText);
        }

        private void UpdateSearchHighlighter(string searchText)
        {
            // Null or empty text removes highlighting completely rather than highlighting nothing.
            if (string.IsNullOrEmpty(searchText))
            {
                SearchHighlighter.Value = null;
                return;
            }

            // Merges matched character indexes into contiguous ranges; for indexes 0,1,2,5,6 the
            // loop opens 0, extends it to 2, closes (0,3) at the gap before 5, then extends to 6
            // and finally adds (5,2).
            SearchHighlighter.Value = new DelegateHighlighter((element, text) =>
            {
                // After the view model's lifetime ends, highlighting returns no ranges instead of
                // building a matcher.
                if (myLifetime.IsTerminated)
                    return EmptyList<HighlightedRange>.InstanceList;

                var matcher = GetSearchMatcher(searchText);
                var indexes = matcher.MatchingIndicies(text);

                if (indexes == null)
                    return EmptyList<HighlightedRange>.InstanceList;

                var ranges = new List<HighlightedRange>();

                var rangeStart = -1;
                var rangeEnd = -1;

                // TakeWhile stops at the first index past the end of the text, so that index and
                // any after it are ignored.
                foreach (var index in indexes.TakeWhile(index => index < text.Length))
                {
                    // A new range starts when none is open yet or when the index is not directly
                    // after the current range end.
                    if (rangeStart < 0 || index > rangeEnd + 1)
                    {
                        if (rangeStart >= 0)
                            ranges.Add(new HighlightedRange(rangeStart, rangeEnd - rangeStart + 1));

                        rangeStart = index;
                        rangeEnd = index;
                    }
                    else
                    {
                        // An index that directly follows the range end extends the range by one
                        // character.
                        rangeEnd++;
                    }
                }

                // Adds the range still open after the loop; with no indexes rangeStart stays -1
                // and nothing is added.
                if (rangeStart >= 0)
                    ranges.Add(new HighlightedRange(rangeStart, rangeEnd - rangeStart + 1));

                return ranges;
            });
        }

        private void SearchTestsAsync(string searchText)
        {
            // Each call ends the previous search's lifetime first, so only the latest text's pass
            // keeps running.
            mySearchLifetimes.Next(lifetime =>
            {
                SearchInProgress.Value = true;

                var task = myShellLocks.Tasks.StartNew(lifetime, Scheduling.Default, () =>
                {
                    // With empty text the matcher is null, and every row's IsFiltered is reset to
                    // false.
                    var matcher = string.IsNullOrEmpty(searchText) ? null : GetSearchMatcher(searchText);

                    lock (myLock)
                    {
                        // Holding the lock during the pass keeps flushes from changing the list
                        // while it is being enumerated.
                        foreach (var testViewModel in myTestViewModels)
                        {
                            // Checks for interruption between rows and throws to end the pass
                            // early.
                            InterruptableActivityCookie.CheckAndThrow();
                            // Matches against plain presentation text, which is the same whether
                            // or not the row is selected, because both presentations share one
                            // text.
                            testViewModel.IsFiltered.Value = matcher != null && !matcher.Matches(testViewModel.Presentation.Value.Text);
                        }
                    }
                });

                task.ContinueWith(t =>
                {
                    // A superseded search must not clear the flag that a newer search has set, so
                    // it is only reset while this search's lifetime is still alive.
                    if (!lifetime.IsTerminated)
                        SearchInProgress.Value = false;
                }, myShellLocks.Tasks.UnguardedMainThreadScheduler);
            });
        }

        [NotNull]
        private static IdentifierMatcher GetSearchMatcher(string filterText)
        {
            return new IdentifierMatcher(filterText);
        }

        /// <summary>
        /// Groups tests by session; for example, (A,s1),(B,s1),(C,s2) yields s1 with [A,B] and s2
        /// with [C], each wrapped in an ancestor criterion over those tests. An explicit list is
        /// attached only when asExplicit is true.
        /// </summary>
        [NotNull, LinqTunnel]
        private static IEnumerable<Pair<IUnitTestSession, UnitTestElements>> GetTestsForDataContext([NotNull] IEnumerable<Pair<IUnitTestElement,IUnitTestSession>> tests, bool asExplicit)
        {
            var testsMap = new OneToListMap<IUnitTestSession,IUnitTestElement>();
            foreach (var test in tests)
            {
                testsMap.Add(test.Second, test.First);
            }

            // The result is built eagerly, so the caller's lazy Select is enumerated while its
            // lock is still held.
            var result = new List<Pair<IUnitTestSession, UnitTestElements>>();
            foreach (var pair in testsMap)
            {
                var explicitElements = asExplicit ? pair.Value.ToArray() : EmptyArray<IUnitTestElement>.Instance;

                var testAncestorCriterion = new TestAncestorCriterion(pair.Value);
                var unitTestElements = new UnitTestElements(testAncestorCriterion, explicitElements);

                result.Add(Pair.Of(pair.Key, unitTestElements));
            }

            return result;
        }

        [NotNull, LinqTunnel]
        private IEnumerable<Pair<IUnitTestSession, UnitTestElements>> TryGetAllTestsForDataContext()
        {
            lock (myLock)
            {
                // The indexer always finds an entry, because OnTestAdded writes the map before the
                // row can enter the buffer or list.
                return GetTestsForDataContext(myTestViewModels.Select(testViewModel => myViewModelsToTestsMap[testViewModel]), false);
            }
        }

        [NotNull, LinqTunnel]
        private IEnumerable<Pair<IUnitTestSession, UnitTestElements>> TryGetAllOutdatedTestsForDataContext()
        {
            lock (myLock)
            {
                // Uses the outdated flag captured when the row was created, not the current result
                // state.
                return GetTestsForDataContext(myTestViewModels.Where(testViewModel => testViewModel.IsOutdated).Select(testViewModel => myViewModelsToTestsMap[testViewModel]), false);
            }
        }

        [NotNull, LinqTunnel]
        private IEnumerable<Pair<IUnitTestSession, UnitTestElements>> TryGetSelectedTestsForDataContext()
        {
            lock (myLock)
            {
                // Selected tests are passed as explicit elements, unlike the all and outdated
                // sets.
                return GetTestsForDataContext(myTestViewModels.Where(testViewModel => testViewModel.IsSelected.Value).Select(testViewModel => myViewModelsToTestsMap[testViewModel]), true);
            }
        }

        /// <summary>
        /// Runs for each pair the collector adds, on the collector's thread. It reads the result
        /// under a read lock, builds the row, registers it under myLock, then asks for a batched
        /// flush.
        /// </summary>
        private void OnTestAdded(Pair<IUnitTestElement,IUnitTestSession> test)
        {
            // Takes read lock to accumulate required information
            using (UT.ReadLock())
            {
                var result = myUnitTestResultManager.GetResult(test.First, test.Second);
                var resultData = myUnitTestResultManager.GetResultData(test.First, test.Second);

                var status = result.Status.GetResultStatus();
                var stackTraceText = new StringBuilder();

                // Exception chunks are joined in order; with zero chunks the exception text is an
                // empty string.
                for (var i = 0; i < resultData.ExceptionChunks; i++)
                    stackTraceText.Append(resultData.GetExceptionChunk(i));

                // Produces a gray namespace prefix with a dot, the test's own presentation, and
                // the session name in gray brackets, such as "Ns." + "MyTest" + " [Session]".
                var formattedPresentation = new RichText()
                    .Append($"{test.First.GetNamespace().QualifiedName}.", TextStyle.FromForeColor(System.Drawing.Color.Gray))
                    .Append(test.First.GetPresentation(), TextStyle.Default)
                    .Append($" [{test.Second.Name.Value}]", TextStyle.FromForeColor(System.Drawing.Color.Gray));
                // The icon reflects both the status and the outdated flag.
                var icon = UnitTestIconManager.GetStateImage(status, result.Outdated);
                var testViewModel = new TestViewModel(myLifetime, formattedPresentation, icon, status, result.Outdated, result.ShortMessage, stackTraceText.ToString());

                lock (myLock)
                {
                    // The map entry is written before the row is buffered, which keeps the
                    // data-rule lookups valid.
                    myViewModelsToTestsMap[testViewModel] = test;
                    myTestViewModelsBuffer.Add(testViewModel);

                    // Status is a flag set, so any status that includes Failed counts as failed.
                    if (status.Has(UnitTestStatus.Failed))
                        myFailedTestsCount++;

                    if (result.Outdated)
                        myOutdatedTestsCount++;
                }

                // Requests a batched flush; further calls while one is pending do not push it
                // later, so a steady stream of tests still appears in steps.
                myTestViewModelsAddedGroupingEvent.FireIncomingDontProlongate();
            }
        }

        /// <summary>
        /// Called by the grouping event and once more by the completion continuation; it moves
        /// buffered rows into the visible list under the lock.
        /// </summary>
        private void OnTestViewModelsAdded()
        {
            lock (myLock)
            {
                // Move failed tests to the top of the list
                var failedTests = myTestViewModelsBuffer.Where(testViewModel => testViewModel.Status.Has(UnitTestStatus.Failed)).ToList();
                var notFailedTests = myTestViewModelsBuffer.Where(testViewModel => !testViewModel.Status.Has(UnitTestStatus.Failed)).ToList();

                if (failedTests.Any())
                {
                    // Failed rows are inserted at index 0 onward, so each batch's failed rows go
                    // above all earlier rows; for list [F1,P1] and batch F2,P2 the result is
                    // [F2,F1,P1,P2].
                    myTestViewModels.ChangeCollection(list =>
                    {
                        for (var i = 0; i < failedTests.Count; i++)
                        {
                            list.Insert(i, failedTests[i]);
                        }
                    }, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, failedTests));
                }

                if (notFailedTests.Any())
                {
                    myTestViewModels.ChangeCollection(list =>
                    {
                        // Rows that did not fail are appended in buffer order after all existing
                        // rows.
                        list.AddRange(notFailedTests);
                    }, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, notFailedTests));
                }

                myTestViewModelsBuffer.Clear();
                // The toolbar appears as soon as any row exists, even while collection is still
                // running.
                ShowToolbar.Value = myTestViewModels.Any();
            }

            // Before collection finishes, only the list changes; the caption, search box and
            // collecting flag wait for the final flush.
            if (!myTestsCollected)
                return;

            Caption.Value = myBuildCaption(myTestViewModels.Count, myFailedTestsCount, myOutdatedTestsCount);
            ShowSearchBox.Value = myTestViewModels.Count > ShowSearchBoxTestsCountLimit;
            CollectingData.Value = false;
        }

        [NotNull]
        public IEnumerable<TestViewModel> Tests => myTestViewModels;

        [NotNull]
        public ActionBarAutomation Toolbar { get; }

        [NotNull]
        public IProperty<bool> ShowToolbar { get; }

        [NotNull]
        public GetDataRulesEventArgs.GetDataRulesEventHandler GetDataRules { get; }

        [NotNull]
        public ICommand<TestViewModel> NavigateToTestCommand { get; }

        // MelbeTra disable once MemberCanBePrivate.Global
        [NotNull]
        public IProperty<bool> CollectingData { get; }

        /// <summary>
        /// Used as the delay before the placeholder caption is shown while tests are still being
        /// collected.
        /// </summary>
        public int ProgressBarDelay => 3000; // In milliseconds

        // MelbeTra disable once MemberCanBePrivate.Global
        [NotNull]
        public IProperty<RichText> Caption { get; }

        [NotNull]
        public IProperty<bool> ShowSearchBox { get; }

        [NotNull]
        public ICommand<string> SearchCommand { get; }

        [NotNull]
        public IProperty<IHighlighter?> SearchHighlighter { get; }

        [NotNull]
        public IProperty<bool> SearchInProgress { get; }

        [NotNull]
        public ICommand<ShowTestExceptionCommandParameter> ShowTestExceptionCommand { get; }

        [NotNull]
        public ISignal<ShowChildWindowRequestedEventArgs> ShowChildWindowRequested { get; }

        [NotNull]
        public ISignal<OpenSessionRequestedEventArgs> OpenSessionRequested { get; }

        /// <summary>
        /// The collector adds each test and session pair to the sink; completion of the returned
        /// task triggers the final flush.
        /// </summary>
        public delegate Task CollectTestsAsyncDelegate(Lifetime lifetime, [NotNull] ICollection<Pair<IUnitTestElement,IUnitTestSession>> testsSink);

        /// <summary>
        /// Builds the final caption from total, failed and outdated counts after collection ends.
        /// </summary>
        public delegate RichText BuildCaptionDelegate(int totalTestsCount, int failedTestsCount, int outdatedTestsCount);

        /// <summary>
        /// One row of the popup: fixed status data captured at creation, plus filter and selection
        /// state changed by search and by the view.
        /// </summary>
        public class TestViewModel : AAutomation
        {
            [NotNull]
            public IProperty<RichText> Presentation { get; }

            [NotNull]
            public IconId Icon { get; }

            public UnitTestStatus Status { get; }

            public bool IsOutdated { get; }

            [CanBeNull]
            public string ShortMessage { get; }

            [CanBeNull]
            public string ExceptionText { get; }

            /// <summary>
            /// Set by the background search pass; true only while a search text is active and the
            /// row's text does not match it.
            /// </summary>
            [NotNull]
            public IProperty<bool> IsFiltered { get; }

            [NotNull]
            public IProperty<bool> IsSelected { get; }

            public TestViewModel(Lifetime lifetime, [NotNull] RichText formattedPresentation, [NotNull] IconId icon, UnitTestStatus status, bool isOutdated, [CanBeNull] string shortMessage, [CanBeNull] string exceptionText)
            {
                Icon = icon;
                Status = status;
                IsOutdated = isOutdated;
                ShortMessage = shortMessage;
                ExceptionText = exceptionText;

                IsFiltered = new Property<bool>(lifetime, "TestsViewModel.TestViewModel.IsFiltered");
                IsSelected = new Property<bool>(lifetime, "TestsViewModel.TestViewModel.IsSelected");

                var plainPresentation = new RichText(formattedPresentation.Text);
                Presentation = new Property<RichText>(lifetime, "TestsViewModel.TestViewModel.Presentation");
                // A selected row shows the unstyled text, and an unselected row shows the
                // gray-styled one.
                IsSelected.FlowInto(lifetime, Presentation, isSelected => isSelected ? plainPresentation : formattedPresentation);
            }
        }

        /// <summary>
        /// Carries what the view supplies for showing a test's exception; the lifetime definition
        /// owns both the child window and its view model.
        /// </summary>
        public class ShowTestExceptionCommandParameter
        {
            [NotNull]
            public LifetimeDefinition LifetimeDefinition { get; }

            [CanBeNull]
            public string ExceptionText { get; }

            [NotNull]
            public IAnchoringRect AnchoringRect { get; }

            [NotNull]
            public Anchoring2D[] Dispositions { get; set; }

            public ShowTestExceptionCommandParameter([NotNull] LifetimeDefinition lifetimeDefinition, [NotNull] string exceptionText, [NotNull] IAnchoringRect anchoringRect, [NotNull] Anchoring2D[] dispositions)
            {
                LifetimeDefinition = lifetimeDefinition;
                ExceptionText = exceptionText;
                AnchoringRect = anchoringRect;
                Dispositions = dispositions;
            }
        }

        /// <summary>
        /// Raised so the view can open an anchored child window for the given view model and close
        /// it when the lifetime definition ends.
        /// </summary>
        public class ShowChildWindowRequestedEventArgs : EventArgs
        {
            [NotNull]
            public LifetimeDefinition LifetimeDefinition { get; }

            [NotNull]
            public IAnchoringRect AnchoringRect { get; }

            [NotNull]
            public Anchoring2D[] Dispositions { get; }

            [NotNull]
            public IAutomation ViewModel { get; }

            public ShowChildWindowRequestedEventArgs([NotNull] LifetimeDefinition lifetimeDefinition, [NotNull] IAnchoringRect anchoringRect, [NotNull] Anchoring2D[] dispositions, [NotNull] IAutomation viewModel)
            {
                LifetimeDefinition = lifetimeDefinition;
                AnchoringRect = anchoringRect;
                Dispositions = dispositions;
                ViewModel = viewModel;
            }
        }

        /// <summary>
        /// Raised before navigating to a test, so a handler can open the session that contains it.
        /// </summary>
        public class OpenSessionRequestedEventArgs : EventArgs
        {
            [NotNull]
            public IUnitTestSession UnitTestSession { get; }

            [NotNull]
            public IUnitTestElement Test { get; }

            public OpenSessionRequestedEventArgs([NotNull] IUnitTestSession unitTestSession, [NotNull] IUnitTestElement test)
            {
                UnitTestSession = unitTestSession;
                Test = test;
            }
        }
    }
}
