/*
 * Tracks, per unit test session, every valid leaf test and the subsets whose latest result is
 * failed or dirty, and publishes their counts and a way to step through the failed or dirty tests.
 * Element-collection changes and result updates arrive on the callers' threads and only go into
 * two queues. A background thread, started each time the indicator becomes visible, drains the
 * result queue first and then the element queue, updating the sets. Each change to the failed or
 * dirty set is mirrored into its own TestsEnumerator, which groups tests by project and outermost
 * ancestor and hands them out one at a time in source order, wrapping round. Count refreshes are
 * batched through a grouping event with a 50 ms window.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels
{
  [SolutionComponent]
  internal partial class FailedAndDirtyTestsMaintainer : IFailedAndDirtyTestsMaintainer
  {
    /// <summary>
    /// Errors thrown while handling a queued event are logged here, so the worker loop keeps
    /// running after a bad event.
    /// </summary>
    [NotNull] private readonly ILogger myLogger;
    [NotNull] private readonly IUnitTestResultManager myUnitTestResultManager;
    /// <summary>
    /// Element-collection changes, each paired with the session they came from; drained by the
    /// worker after the result queue on every wakeup.
    /// </summary>
    [NotNull] private readonly ConcurrentQueue<Pair<IUnitTestSession, NotifyCollectionChangedEventArgs>> myUnitTestElementsChangedEventsQueue;
    /// <summary>
    /// Result updates that already passed the per-session filter; drained first on every wakeup.
    /// </summary>
    [NotNull] private readonly ConcurrentQueue<UnitTestResultEventArgs> myUnitTestResultUpdatedEventsQueue;

    /// <summary>
    /// Every enqueue sets this event; the worker resets it right after waking and before draining,
    /// so an enqueue made during draining leaves it set and causes one more pass instead of being
    /// lost.
    /// </summary>
    [NotNull] private readonly ManualResetEvent myRoutineWakeupEvent; 
    /// <summary>
    /// Set when a visible period ends and cleared by the next worker thread; the worker checks it
    /// on wakeup and between events so it can return without finishing the queues.
    /// </summary>
    private bool myRoutineShutdownRequested;
    /// <summary>
    /// Worker of the latest visible period, kept so the next period's thread can join it before
    /// touching the shared sets.
    /// </summary>
    [CanBeNull] private Thread myRoutineThread;

    /// <summary>
    /// Only feeds the total count; a test leaves this set only when its element is removed, never
    /// because of a result change.
    /// </summary>
    [NotNull] private readonly ConcurrentSet<Pair<IUnitTestSession, IUnitTestElement>> myAllTests;
    [NotNull] private readonly ConcurrentSet<Pair<IUnitTestSession, IUnitTestElement>> myFailedTests;
    [NotNull] private readonly ConcurrentSet<Pair<IUnitTestSession, IUnitTestElement>> myDirtyTests;

    /// <summary>
    /// Each Add or Remove on the failed or dirty set is paired with AddTest or RemoveTest on the
    /// matching enumerator, keeping both in step.
    /// </summary>
    [NotNull] private readonly TestsEnumerator myFailedTestsEnumerator;
    [NotNull] private readonly TestsEnumerator myDirtyTestsEnumerator;

    /// <summary>
    /// Handlers fire this after any change; its action reads all three set counts at fire time, so
    /// a burst of changes produces a single TestCounters update.
    /// </summary>
    [NotNull] private readonly GroupingEvent myTestsUpdatedGroupingEvent;
    
    public FailedAndDirtyTestsMaintainer(
      [NotNull] Lifetime lifetime,
      [NotNull] IContinuousTestingIndicatorVisibilityDetector indicatorVisibilityDetector,
      [NotNull] IUnitTestSessionRepository unitTestSessionRepository,
      [NotNull] IUnitTestResultManager unitTestResultManager,
      [NotNull] IPsiServices psiServices, [NotNull] IShellLocks shellLocks)
    {
      myLogger = Logger.GetLogger(GetType());
      myUnitTestResultManager = unitTestResultManager;

      TestCounters = new Property<FailedAndDirtyTestCounters>(lifetime, "FailedAndDirtyTestsMaintainer.TestCounters");
      myUnitTestElementsChangedEventsQueue = new ConcurrentQueue<Pair<IUnitTestSession, NotifyCollectionChangedEventArgs>>();
      myUnitTestResultUpdatedEventsQueue = new ConcurrentQueue<UnitTestResultEventArgs>();

      myRoutineWakeupEvent = new ManualResetEvent(false);

      myAllTests = new ConcurrentSet<Pair<IUnitTestSession, IUnitTestElement>>();
      myFailedTests = new ConcurrentSet<Pair<IUnitTestSession, IUnitTestElement>>();
      myDirtyTests = new ConcurrentSet<Pair<IUnitTestSession, IUnitTestElement>>();

      myFailedTestsEnumerator = new TestsEnumerator(lifetime, psiServices, shellLocks);
      myDirtyTestsEnumerator = new TestsEnumerator(lifetime, psiServices, shellLocks);

      myTestsUpdatedGroupingEvent = shellLocks.CreateGroupingEvent(lifetime, "FailedAndDirtyTestsMaintainer.TestsUpdatedGroupingEvent", TimeSpan.FromMilliseconds(50), () =>
        {
          TestCounters.Value = new FailedAndDirtyTestCounters(myAllTests.Count, myFailedTests.Count, myDirtyTests.Count);
        });

      // Each visible period starts a fresh worker thread, and the end of that period asks the
      // worker to stop.
      indicatorVisibilityDetector.IndicatorVisible.WhenTrue(lifetime, visibilityLifetime =>
        {
          visibilityLifetime.AddAction(() =>
            {
              // The flag is set before the event so that a worker blocked in WaitOne wakes, sees
              // the request and returns.
              myRoutineShutdownRequested = true;
              myRoutineWakeupEvent.Set();
            });

          // The old thread is captured before the field is overwritten, so the new thread can wait
          // for it.
          var previousRoutineThread = myRoutineThread;
          myRoutineThread = new Thread(() =>
            {
              // Joining first keeps two workers from mutating the sets at the same time, and it
              // makes the flag and event resets below happen only after the old worker has seen
              // its shutdown request.
              previousRoutineThread?.Join();

              myRoutineShutdownRequested = false;
              myRoutineWakeupEvent.Reset();

              // State left by an earlier period is dropped, and the counters are refreshed to
              // zero. The queues are not cleared, so element snapshots that sessions enqueue at
              // the start of this period are still processed afterwards.
              if (myAllTests.Count > 0 || myFailedTests.Count > 0 || myDirtyTests.Count > 0)
              {
                myAllTests.Clear();
                myFailedTests.Clear();
                myDirtyTests.Clear();
                myFailedTestsEnumerator.Clear();
                myDirtyTestsEnumerator.Clear();
                myTestsUpdatedGroupingEvent.FireIncomingDontProlongate();
              }

              UpdateTestsRoutine();
            })
            {
              // A background thread does not keep the process alive at shutdown.
              IsBackground = true, Name = "FailedAndDirtyTestsMaintainer.UpdateTestsRoutine"
            };
          myRoutineThread.Start();
        });

      // Each new session is tracked only while both the session is alive and the indicator is
      // visible; every new visible period runs this body again.
      unitTestSessionRepository.SessionCreated.Advise(lifetime, session =>
        indicatorVisibilityDetector.IndicatorVisible.WhenTrue(session.Lifetime, sessionTrackingLifetime =>
          {
            using (shellLocks.UsingReadLock())
            using (UT.ReadLock())
            {
              NotifyCollectionChangedEventHandler onElementsChanged = (sender, args) => OnUnitTestElementsChanged(session, args);

              // The current elements are queued as one Add event before subscribing, so the worker
              // sees existing tests as well as later changes.
              OnUnitTestElementsChanged(session,
                new NotifyCollectionChangedEventArgs(
                  NotifyCollectionChangedAction.Add, session.Elements.ToList()));
              ((INotifyCollectionChanged) session.Elements).CollectionChanged += onElementsChanged;

              // When tracking ends, the handler is detached and all current elements are queued as
              // removed, so this session's entries leave every set.
              sessionTrackingLifetime.AddAction(() =>
              {
                using (shellLocks.UsingReadLock())
                using (UT.ReadLock())
                {
                  ((INotifyCollectionChanged) session.Elements).CollectionChanged -= onElementsChanged;
                  OnUnitTestElementsChanged(session,
                    new NotifyCollectionChangedEventArgs(
                      NotifyCollectionChangedAction.Remove, session.Elements.ToList()));
                }
              });

              // The subscription lives only for this session's tracking, so each result is queued
              // by its own session's handler and only while that session is tracked.
              unitTestResultManager.UnitTestResultUpdated.Advise(sessionTrackingLifetime, args =>
                {
                  if (!ReferenceEquals(args.Session, session))  // Note this check is crucial for the indicator to work.
                    return;

                  OnUnitTestResultUpdated(args);
                });
            }
          }));
    }

    public IProperty<FailedAndDirtyTestCounters> TestCounters { get; }

    /// <summary>
    /// The task completes with a default pair when no failed test is stored, and is cancelled if
    /// the read activity is interrupted.
    /// </summary>
    [NotNull, ItemCanBeNull]
    public Task<Pair<IUnitTestSession, IUnitTestElement>> GetNextFailedTestAsync() => myFailedTestsEnumerator.GetNextTestAsync();

    [NotNull, ItemCanBeNull]
    public Task<Pair<IUnitTestSession, IUnitTestElement>> GetNextDirtyTestAsync() => myDirtyTestsEnumerator.GetNextTestAsync();

    /// <summary>
    /// Runs on the caller's thread; it only queues the change and wakes the worker, and all set
    /// updates happen on the worker.
    /// </summary>
    private void OnUnitTestElementsChanged([NotNull] IUnitTestSession session, [NotNull] NotifyCollectionChangedEventArgs args)
    {
      myUnitTestElementsChangedEventsQueue.Enqueue(Pair.Of(session, args));
      myRoutineWakeupEvent.Set();
    }

    private void OnUnitTestResultUpdated([NotNull] UnitTestResultEventArgs args)
    {
      myUnitTestResultUpdatedEventsQueue.Enqueue(args);
      myRoutineWakeupEvent.Set();
    }

    /// <summary>
    /// An event is dequeued before it is handled, so one that throws is logged and dropped while
    /// the loop goes on. On shutdown the thread returns and leaves any remaining items queued.
    /// Results are handled before element changes, and the Add handler looks up each test's stored
    /// result itself, so a test whose result arrived before its element is still classified.
    /// </summary>
    private void UpdateTestsRoutine()
    {
      while (true)
      {
        myRoutineWakeupEvent.WaitOne();
        if (myRoutineShutdownRequested)
          return;
        myRoutineWakeupEvent.Reset();

        try
        {
          while (myUnitTestResultUpdatedEventsQueue.TryDequeue(out var args))
          {
            if (myRoutineShutdownRequested)
              return;

            HandleUnitTestResultUpdatedEvent(args);
          }

          while (myUnitTestElementsChangedEventsQueue.TryDequeue(out var args))
          {
            if (myRoutineShutdownRequested)
              return;

            HandleUnitTestElementsChangedEvent(args.First, args.Second);
          }
        }
        catch (Exception exception)
        {
          myLogger.Error(exception);
        }
      }
    }

    private void HandleUnitTestResultUpdatedEvent([NotNull] UnitTestResultEventArgs args)
    {
      var updated = false;

      // A leaf is valid, has a parent and has no children; for example, an element without a
      // parent or one with child elements takes the final branch.
      var isValidNonRootTest = args.Element.IsValid() && args.Element.Parent != null && args.Element.Children.IsEmpty();
      var test = Pair.Of(args.Session, args.Element);
      // Dirty takes precedence over failed: a dirty test moves out of the failed set into the
      // dirty set, and a failed one moves the other way.
      if (isValidNonRootTest && args.Result.IsDirtyTest())
      {
        if (myFailedTests.Remove(test))
        {
          updated = true;
          myFailedTestsEnumerator.RemoveTest(test);
        }

        if (!myDirtyTests.Contains(test))
        {
          updated = true;
          myDirtyTests.Add(test);
          myDirtyTestsEnumerator.AddTest(test);
        }
      }
      else if (isValidNonRootTest && args.Result.Status == UnitTestStatus.Failed)
      {
        if (myDirtyTests.Remove(test))
        {
          updated = true;
          myDirtyTestsEnumerator.RemoveTest(test);
        }

        if (!myFailedTests.Contains(test))
        {
          updated = true;
          myFailedTests.Add(test);
          myFailedTestsEnumerator.AddTest(test);
        }
      }
      else
      {
        // Any other result, or a non-leaf element, leaves both subsets; passing false keeps the
        // test in the all-tests count.
        updated |= RemoveTest(test, false);
      }

      if (updated)
        myTestsUpdatedGroupingEvent.FireIncomingDontProlongate();
    }

    private void HandleUnitTestElementsChangedEvent([NotNull] IUnitTestSession session, [NotNull] NotifyCollectionChangedEventArgs args)
    {
      var updated = false;

      if (args.Action == NotifyCollectionChangedAction.Add)
      {
        // Parentless elements are roots and are never counted.
        foreach (var element in args.NewItems.Cast<IUnitTestElement>().Where(e => e.Parent != null))
        {
          if (myRoutineShutdownRequested)
            return;

          // The element may have left the session after this event was queued; it is skipped then.
          if (session.Elements.Contains(element))
          {
            // NOTE Since R# has incremental tests discovery, there is a chance that a non-final node is being added
            // to the test tree by the discovery process, and it is being incrementally updated later, for example:
            // adding non-existing node to some namespace (probably without parent node). This might break the assumption
            // AddTest(...) method is making that an added test is never going to be changed and make FailedTestsMaintainer
            // state inconsistent. To handle this situation, RemoveTest(...) method is being called before the test will
            // be added (by AddTest(...) method) to the FailedTestsMaintainer state. If the test was not previous valid
            // (took part in the dictionaries), then it will not be removed, and the following AddTest(...) method will
            // write it to the dictionaries.
            updated |= RemoveTest(Pair.Of(session, element.Parent), true);

            // Parent is not rechecked here because the filter above already removed parentless
            // elements.
            var isValidNonRootTest = element.IsValid() && !element.Children.Any();
            if (isValidNonRootTest)
            {
              var testPair = Pair.Of(session, element);
              // The stored result is read here, so a test whose result was reported before the
              // element appeared is still counted as failed or dirty.
              var results = myUnitTestResultManager.GetResult(element, session);
              if (!myAllTests.Contains(testPair))
              {
                updated = true;
                myAllTests.Add(testPair);
              }

              // A dirty test is never added to the failed set in this branch; only a non-dirty
              // result with Failed status is.
              if (results.IsDirtyTest() && !myDirtyTests.Contains(testPair))
              {
                updated = true;
                myDirtyTests.Add(testPair);
                myDirtyTestsEnumerator.AddTest(testPair);
              }
              else if (!results.IsDirtyTest() && results.Status == UnitTestStatus.Failed && !myFailedTests.Contains(testPair))
              {
                updated = true;
                myFailedTests.Add(testPair);
                myFailedTestsEnumerator.AddTest(testPair);
              }
            }
          }
        }
      }
      else if (args.Action == NotifyCollectionChangedAction.Remove)
      {
        // Old items are not filtered by parent, and each one is removed from all three sets.
        foreach (var element in args.OldItems.Cast<IUnitTestElement>())
        {
          if (myRoutineShutdownRequested)
            return;

          var testPair = Pair.Of(session, element);
          updated |= RemoveTest(testPair, true);
        }
      }

      if (updated)
        myTestsUpdatedGroupingEvent.FireIncomingDontProlongate();
    }

    /// <summary>
    /// Returns true when any set changed, which tells the caller whether to refresh the counters.
    /// </summary>
    private bool RemoveTest([NotNull] Pair<IUnitTestSession, IUnitTestElement> test, bool removeFromAllTests)
    {
      // With removeFromAllTests false the all-tests set is not touched at all, because of the
      // short-circuit.
      var updated = removeFromAllTests && myAllTests.Remove(test);

      if (myFailedTests.Remove(test))
      {
        updated = true;
        myFailedTestsEnumerator.RemoveTest(test);
      }

      if (myDirtyTests.Remove(test))
      {
        updated = true;
        myDirtyTestsEnumerator.RemoveTest(test);
      }

      return updated;
    }

    private partial class TestsEnumerator
    {
      /// <summary>
      /// GetNextTestAsync runs its read activity under this lifetime and stops when it is
      /// terminated.
      /// </summary>
      [NotNull] private readonly Lifetime myLifetime;
      [NotNull] private readonly IPsiServices myPsiServices;
      [NotNull] private readonly IShellLocks myShellLocks;
      /// <summary>
      /// Cursor tree with three levels: projects keyed by persistent project ID, then containers
      /// keyed by the Id of a test's outermost ancestor, then the TestKeys themselves.
      /// </summary>
      [NotNull] private readonly SynchronizedDictionaryEvents<string, Project> myProjectsDictionary;
      [NotNull] private readonly object myEnumeratorsStackAccess = new object();
      /// <summary>
      /// Stack of enumerators that marks the current position in the tree: project enumerator at
      /// the bottom, then a project's container enumerator, then a container's test enumerator. It
      /// persists between calls, so each call resumes after the previous test.
      /// </summary>
      [NotNull] private readonly Stack<IEnumerator> myEnumeratorsStack;

      public TestsEnumerator([NotNull] Lifetime lifetime, [NotNull] IPsiServices psiServices, [NotNull] IShellLocks shellLocks)
      {
        myLifetime = lifetime;
        myPsiServices = psiServices;
        myShellLocks = shellLocks;
        myEnumeratorsStack = new Stack<IEnumerator>();

        myProjectsDictionary = new SynchronizedDictionaryEvents<string, Project>(lifetime, "TestsEnumerator.ProjectsDictionary");
        var projectEnumerator = new LiveCollectionEnumerator<KeyValuePair<string, Project>, Project>(lifetime, myProjectsDictionary, pair => pair.Value);
        // The bottom entry is never popped: Clear and the walk stop at a count of one.
        myEnumeratorsStack.Push(projectEnumerator);

        // Each project holds a lifetime defined from the eternal lifetime, so projects must be
        // disposed explicitly when this lifetime ends.
        lifetime.AddAction(() =>
          {
            foreach (var project in myProjectsDictionary.Values)
              project.Dispose();
          });
      }

      /// <summary>
      /// Runs under a read lock and creates the project and container on demand. A test with no
      /// ancestor, or whose project is invalid, is not stored.
      /// </summary>
      public void AddTest([NotNull] Pair<IUnitTestSession, IUnitTestElement> test)
      {
        using (myShellLocks.UsingReadLock())
        {
          if (!TryGetTestContainerId(test.Second, out var containerId) || !test.Second.Id.Project.IsValid())
            return;

          var projectId = test.Second.Id.Project.GetPersistentID();
          if (!myProjectsDictionary.TryGetValue(projectId, out var project))
          {
            var container = new TestsContainer();
            container.UnsortedTests.Add(new TestKey(test.First, test.Second));
            project = new Project();
            project.TestsContainersDictionary[containerId] = container;
            myProjectsDictionary[projectId] = project;
          }
          else if (!project.TestsContainersDictionary.TryGetValue(containerId, out var container))
          {
            container = new TestsContainer();
            container.UnsortedTests.Add(new TestKey(test.First, test.Second));
            project.TestsContainersDictionary[containerId] = container;
          }
          else
          {
            container.UnsortedTests.Add(new TestKey(test.First, test.Second));
          }
        }
      }

      /// <summary>
      /// Reverses AddTest: removes the key, then an emptied container, then an emptied project,
      /// disposing each so its enumerator detaches from its collection.
      /// </summary>
      public void RemoveTest([NotNull] Pair<IUnitTestSession, IUnitTestElement> test)
      {
        var projectId = test.Second.Id.ProjectId;
        if (!myProjectsDictionary.TryGetValue(projectId, out var project))
          return;

        if (!TryGetTestContainerId(test.Second, out var containerId))
          return;
        if (!project.TestsContainersDictionary.TryGetValue(containerId, out var container))
          return;

        // A new TestKey matches the stored one because TestKey compares by value.
        container.UnsortedTests.Remove(new TestKey(test.First, test.Second));
        if (!container.UnsortedTests.IsEmpty())
          return;

        project.TestsContainersDictionary.Remove(containerId);
        container.Dispose();

        if (!project.TestsContainersDictionary.IsEmpty())
          return;

        myProjectsDictionary.Remove(projectId);
        project.Dispose();
      }

      /// <summary>
      /// Trims the cursor to the project enumerator, resets it, then disposes and forgets all
      /// projects.
      /// </summary>
      public void Clear()
      {
        lock (myEnumeratorsStackAccess)
        {
          while (myEnumeratorsStack.Count > 1)
            myEnumeratorsStack.Pop();
          myEnumeratorsStack.Peek().Reset();
        }

        foreach (var project in myProjectsDictionary.Values)
          project.Dispose();
        myProjectsDictionary.Clear();
      }

      [NotNull, ItemCanBeNull]
      public Task<Pair<IUnitTestSession, IUnitTestElement>> GetNextTestAsync()
      {
        // The result comes through this source once the documents are committed and the read
        // activity finishes; the pending lock request and the commit can each cancel it.
        var taskCompletionSource = new TaskCompletionSource<Pair<IUnitTestSession, IUnitTestElement>>();
        TestKey nextTest = null;
        myShellLocks.ExecuteOrQueueReadLock(myLifetime, "TestsEnumerator.GetNextTestAsync", () => myPsiServices.Files.CommitAllDocumentsAsync(
          () =>
          {
            // Runs inside an interruptable read activity; CompareTests calls CheckAndThrow, so
            // sorting inside the walk can be interrupted, and that cancels the task.
            new InterruptableReadActivityThe(myLifetime, myShellLocks, () => myLifetime.IsTerminated)
            {
              FuncRun = () =>
                {
                  lock (myEnumeratorsStackAccess)
                  {
                    // Depth-first walk. An exhausted enumerator is reset and popped, except the
                    // bottom one, which is reset once to wrap around; if it runs out again in the
                    // same pass, nothing is stored and nextTest stays null. Example: with stack
                    // [projects], MoveNext yields project P, so P's container enumerator is
                    // pushed; that yields container C, so C's test enumerator is pushed; that
                    // yields test T, which is returned, and the next call continues inside C.
                    while (true)
                    {
                      var hasRestarted = false;
                      while (!myEnumeratorsStack.Peek().MoveNext())
                      {
                        myEnumeratorsStack.Peek().Reset();

                        if (myEnumeratorsStack.Count == 1)
                        {
                          if (hasRestarted)
                            return;

                          hasRestarted = true;
                        }
                        else
                          myEnumeratorsStack.Pop();
                      }

                      var enumerationResult = myEnumeratorsStack.Peek().Current;
                      // A null Current is skipped and the loop advances again.
                      if (enumerationResult != null)
                      {
                        nextTest = enumerationResult as TestKey;
                        if (nextTest != null)
                          return;

                        // A non-test item is a Project or a TestsContainer, both enumerable, so
                        // its enumerator becomes the new top.
                        myEnumeratorsStack.Push(((IEnumerable) enumerationResult).GetEnumerator());
                      }
                    }
                  }
                },
              FuncCompleted = () => taskCompletionSource.SetResult(nextTest == null ? default(Pair<IUnitTestSession, IUnitTestElement>) : Pair.Of(nextTest.Session, nextTest.Test)),
              FuncCancelled = () => taskCompletionSource.SetCanceled(),
            }.DoStart();
          },
          () => taskCompletionSource.SetCanceled()));
        return taskCompletionSource.Task;
      }

      /// <summary>
      /// Walks up to the outermost ancestor. Example: for a chain T → A → B, where B has no parent,
      /// the id is B.Id; a test without a parent gives false.
      /// </summary>
      private static bool TryGetTestContainerId([NotNull] IUnitTestElement test, out UnitTestElementId id)
      {
        id = null;
        for (var element = test.Parent; element != null; element = element.Parent)
          id = element.Id;
        return id != null;
      }

      /// <summary>
      /// Wraps one project's containers; the container enumerator stays subscribed to the
      /// dictionary until Dispose terminates the project's own lifetime.
      /// </summary>
      private class Project : IEnumerable<TestsContainer>, IDisposable
      {
        [NotNull] private readonly LifetimeDefinition myLifetimeDefinition;
        [NotNull] private readonly SynchronizedDictionaryEvents<UnitTestElementId, TestsContainer> myTestsContainersDictionary;
        [NotNull] private readonly LiveCollectionEnumerator<KeyValuePair<UnitTestElementId, TestsContainer>, TestsContainer> myTestContainersEnumerator;

        public Project()
        {
          myLifetimeDefinition = DataFlow.Lifetimes.Define(EternalLifetime.Instance);
          myTestsContainersDictionary = new SynchronizedDictionaryEvents<UnitTestElementId, TestsContainer>(myLifetimeDefinition.Lifetime, "Project.TestsContainersDictionary");
          myTestContainersEnumerator = new LiveCollectionEnumerator<KeyValuePair<UnitTestElementId, TestsContainer>, TestsContainer>(myLifetimeDefinition.Lifetime, myTestsContainersDictionary, pair => pair.Value);
        }

        [NotNull]
        public IDictionary<UnitTestElementId, TestsContainer> TestsContainersDictionary => myTestsContainersDictionary;

        /// <summary>
        /// Returns the single live enumerator instead of a fresh one, so its position is kept
        /// across pushes and is reset by the walk when exhausted.
        /// </summary>
        public IEnumerator<TestsContainer> GetEnumerator() => myTestContainersEnumerator;
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
          // Containers are disposed before the lifetime ends, because each one owns a lifetime of
          // its own.
          foreach (var container in myTestsContainersDictionary.Values)
            container.Dispose();
          myLifetimeDefinition.Terminate();
        }
      }

      /// <summary>
      /// Value key over session and element, so a TestKey built again for removal finds the stored
      /// one in the hash set.
      /// </summary>
      private class TestKey : IEquatable<TestKey>
      {
        [NotNull] public IUnitTestSession Session { get; }
        [NotNull] public IUnitTestElement Test { get; }

        public TestKey([NotNull] IUnitTestSession session, [NotNull] IUnitTestElement test)
        {
          Session = session;
          Test = test;
        }

        public bool Equals(TestKey other)
        {
          if (ReferenceEquals(null, other)) return false;
          if (ReferenceEquals(this, other)) return true;
          return Equals(Session, other.Session) && Equals(Test, other.Test);
        }

        public override bool Equals(object obj)
        {
          if (ReferenceEquals(null, obj)) return false;
          if (ReferenceEquals(this, obj)) return true;
          if (obj.GetType() != GetType()) return false;
          return Equals((TestKey) obj);
        }

        public override int GetHashCode()
        {
          unchecked
          {
            // Multiplying by 397 and combining with XOR mixes both hashes; unchecked lets the
            // product wrap instead of throwing.
            return (Session.GetHashCode() * 397) ^ Test.GetHashCode();
          }
        }
      }

      /// <summary>
      /// Set of one container's tests, plus an enumerator that yields them ordered by CompareTests.
      /// </summary>
      private class TestsContainer : IEnumerable<TestKey>, IDisposable
      {
        [NotNull] private readonly LifetimeDefinition myLifetimeDefinition;
        [NotNull] private readonly SynchronizedSetEvents<TestKey> myUnsortedTests;
        [NotNull] private readonly LiveCollectionEnumerator<TestKey, TestKey> mySortedTestsEnumerator;

        public TestsContainer()
        {
          myLifetimeDefinition = DataFlow.Lifetimes.Define(EternalLifetime.Instance);
          myUnsortedTests = new SynchronizedSetEvents<TestKey>();
          mySortedTestsEnumerator = new LiveCollectionEnumerator<TestKey, TestKey>(myLifetimeDefinition.Lifetime, myUnsortedTests, test => test, CompareTests);
        }

        [NotNull] public ISet<TestKey> UnsortedTests => myUnsortedTests;

        public IEnumerator<TestKey> GetEnumerator() => mySortedTestsEnumerator;
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Order: tests without a location come first, ordered by ShortName ordinally; located
        /// tests are ordered by the project file path (case-insensitive), then by navigation start
        /// offset. Example: two tests in the same file at offsets 120 and 40 come out as 40, then
        /// 120.
        /// </summary>
        private static int CompareTests(TestKey test1, TestKey test2)
        {
          // Lets an interrupted read activity abort a sort in the middle.
          InterruptableActivityCookie.CheckAndThrow(null);

          if (Equals(test1.Test, test2.Test))
            return 0;

          // Sets a universal compilation context for the disposition lookups when none is already
          // set.
          using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet())
          {
            var locationPair1 = test1.Test.GetDisposition().Locations.FirstOrDefault();
            var locationPair2 = test2.Test.GetDisposition().Locations.FirstOrDefault();

            if (locationPair1 == null)
              return locationPair2 == null ? string.Compare(test1.Test.ShortName, test2.Test.ShortName, StringComparison.Ordinal) : -1;
            if (locationPair2 == null)
              return 1;

            var locationComparability = string.Compare(locationPair1.ProjectFile.Location.FullPath, locationPair2.ProjectFile.Location.FullPath, StringComparison.InvariantCultureIgnoreCase);
            return locationComparability != 0 ? locationComparability : locationPair1.NavigationRange.StartOffset.CompareTo(locationPair2.NavigationRange.StartOffset);
          }
        }

        public void Dispose() => myLifetimeDefinition.Terminate();
      }

      /// <summary>
      /// Dictionary whose adds and removes run under SyncRoot, the same lock the live enumerator
      /// uses for Reset, Current and Dispose.
      /// </summary>
      private class SynchronizedDictionaryEvents<TKey, TValue> : DictionaryEvents<TKey, TValue>, ISynchronizedCollectionEvents<KeyValuePair<TKey, TValue>>
      {
        [NotNull] private readonly object mySynchRoot = new object();

        public SynchronizedDictionaryEvents(Lifetime lifetime, string id) : base(lifetime, id)
        {
        }

        protected override bool InternalAdd(KeyValuePair<TKey, TValue> value, object cookie)
        {
          lock (mySynchRoot)
            return base.InternalAdd(value, cookie);
        }

        protected override bool InternalRemove(KeyValuePair<TKey, TValue> value, object cookie)
        {
          lock (mySynchRoot)
            return base.InternalRemove(value, cookie);
        }

        public object SyncRoot => mySynchRoot;
      }

      /// <summary>
      /// Hash set that, under SyncRoot, raises a one-item change event only for an add or remove
      /// that actually changed the set; handlers run while the lock is held.
      /// </summary>
      private class SynchronizedSetEvents<T> : JetHashSet<T>, ISynchronizedCollectionEvents<T>
      {
        [NotNull] private readonly object mySynchRoot = new object();
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public override bool Add(T element)
        {
          lock (mySynchRoot)
          {
            var result = base.Add(element);
            if (result)
              OnCollectionChanged(NotifyCollectionChangedAction.Add, element);
            return result;
          }
        }

        public override bool Remove(T element)
        {
          lock (mySynchRoot)
          {
            var result = base.Remove(element);
            if (result)
              OnCollectionChanged(NotifyCollectionChangedAction.Remove, element);
            return result;
          }
        }

        public object SyncRoot => mySynchRoot;

        private void OnCollectionChanged(NotifyCollectionChangedAction action, T value)
        {
          CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, new[] {value}));
        }
      }

      private partial class LiveCollectionEnumerator<TSource, TTarget> : IEnumerator<TTarget>
      {
        /// <summary>
        /// Subscribed to this collection's change events for the lifetime given to the constructor.
        /// </summary>
        [NotNull] private readonly ISynchronizedCollectionEvents<TSource> myBaseCollection;
        [NotNull] private readonly Func<TSource, TTarget> myValueSelector;
        [CanBeNull] private readonly Comparison<TSource> myCompare;

        /// <summary>
        /// Released and nulled on every change of the base collection.
        /// </summary>
        [CanBeNull] private IEnumerator<TSource> myInternalEnumerator;
        /// <summary>
        /// Items visited so far; the top is Current.
        /// </summary>
        [NotNull] private readonly Stack<TSource> myEnumerationHistory;

        public LiveCollectionEnumerator([NotNull] Lifetime lifetime, [NotNull] ISynchronizedCollectionEvents<TSource> baseCollection,
          [NotNull] Func<TSource, TTarget> valueSelector, [CanBeNull] Comparison<TSource> compare = null)
        {
          myBaseCollection = baseCollection;
          myValueSelector = valueSelector;
          myCompare = compare;
          myEnumerationHistory = new Stack<TSource>();
          lifetime.AddBracket(() => myBaseCollection.CollectionChanged += OnCollectionChanged, () => myBaseCollection.CollectionChanged -= OnCollectionChanged);
        }

        /// <summary>
        /// Any change invalidates the internal enumerator. On a remove, top history entries that
        /// were removed are popped until the first one that still exists, so Current never returns
        /// a removed item.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
          if (myInternalEnumerator != null)
          {
            myInternalEnumerator.Dispose();
            myInternalEnumerator = null;
          }

          if (args.Action != NotifyCollectionChangedAction.Remove)
            return;

          while (myEnumerationHistory.Count > 0 && args.OldItems.Contains(myEnumerationHistory.Peek()))
            myEnumerationHistory.Pop();
        }

        /// <summary>
        /// Clears the history and resets the internal enumerator under the collection's lock, so a
        /// change event cannot interleave.
        /// </summary>
        public void Reset()
        {
          lock (myBaseCollection.SyncRoot)
          {
            myEnumerationHistory.Clear();
            myInternalEnumerator?.Reset();
          }
        }

        public TTarget Current
        {
          get
          {
            // An empty history gives default, which the walk in GetNextTestAsync skips as null.
            lock (myBaseCollection.SyncRoot)
              return myEnumerationHistory.Count == 0 ? default(TTarget) : myValueSelector(myEnumerationHistory.Peek());
          }
        }

        object IEnumerator.Current => Current;

        public void Dispose()
        {
          lock (myBaseCollection.SyncRoot)
          {
            if (myInternalEnumerator != null)
            {
              myInternalEnumerator.Dispose();
              myInternalEnumerator = null;
            }

            myEnumerationHistory.Clear();
          }
        }
      }

      /// <summary>
      /// A collection with change notifications plus the lock object that both the collection and
      /// its live enumerator take.
      /// </summary>
      private interface ISynchronizedCollectionEvents<T> : ICollection<T>, INotifyCollectionChanged
      {
        [NotNull] object SyncRoot { get; }
      }
    }
  }
}
