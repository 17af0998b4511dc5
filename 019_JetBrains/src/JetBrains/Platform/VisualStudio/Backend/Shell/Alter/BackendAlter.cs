/*
 * Receives alter runnables, queues them and drains the queue on the main thread under a read lock.
 * Each commit whose parent equals the current backend revision advances the revision and is passed
 * to a matching executor. Commits and actions sent while the queue is draining go into one batch
 * that is sent when the batch closes. Outside a batch, OnCommitted and then AfterCommited fire at
 * once. CallNextOutcomeFinder walks a runnable to pick out the commits that follow a given commit
 * id, up to that id's end marker.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Alter;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Protocol.Backend.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Common.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.AlterRequests;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.Rd.Reflection;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.Util.dataStructures;
using JetBrains.Util.Logging;
using JetBrains.Util.Logging.Loggers;
using JetBrains.Util.Special;
using JetBrains.Util.Threading;
using JetBrains.Threading;

namespace JetBrains.Platform.VisualStudio.Backend.Shell.Alter
{
  [ShellComponent(Instantiation.ContainerAsyncPrimaryThread)]
  [RdExt]
  public class BackendAlter : RdExtReflectionBindableBase, IBackendAlter
  {
    /// <summary>
    /// The counter is held only while OnCommitted handlers run inside Send.
    /// </summary>
    private ResourceCounter myCommitForbiddenGuard = new ResourceCounter();

    /// <summary>
    /// Request enqueues here from its calling thread and ProcessQueue drains it on the main thread,
    /// so the queue must be concurrent.
    /// </summary>
    private readonly ConcurrentQueue<IAlterRunnable> myRequestsQueue = new ConcurrentQueue<IAlterRunnable>();

    /// For tests.
    public int QueueCount => myRequestsQueue.Count;

    public AlterRevisionId BackendRevision => myBackendAlterModel.BackendRevision.Value;
    public IAlterRunnable ProcessingRequest => myProcessingRequest;
    public BackendAlterModel Model => myBackendAlterModel;

    public BackendAlter(Lifetime lifetime, RdShell rd, IShellLocks locks, BackendAlterModel backendAlterModel,
      AlterSerializer alterSerializer, IEnumerable<IBackendAlterExecutor> executors,
      InprocessAlterScheduler alterScheduler)
    {
      rd.InitBind(this, lifetime);

      myLifetime = lifetime;
      myLocks = locks;
      myBackendAlterModel = backendAlterModel;
      myAlterSerializer = alterSerializer;
      myAlterScheduler = alterScheduler;
      myRegistry = new AlterExecutorsRegistry<IBackendAlterExecutor>(executors,
        (e, r) => e.IsApplicable(r), typeof(TypedBackendAlterExecutor<>), ourLog);
    }
    
    /// <summary>
    /// Only one batch can be open at a time. A nested call reports a failure and returns an empty
    /// disposable, so the outer scope still owns the batch and sends it.
    /// </summary>
    [MustDisposeResource, Guard(Rgc.Guarded)]
    private IDisposable CommitBatch()
    {
      myLocks.LogAssertGuarded();
      if (myCommitBatch == null)
      {
        myCommitBatch = new AlterBatch.Builder();
        ourLog.Trace("Batch opened on " + BackendRevision);
        return Disposable.CreateAction(() =>
        {
          // The field must be cleared before Send, because Send checks it for null. Otherwise the
          // finished batch would be added to itself instead of being fired.
          var batch = myCommitBatch.Build();
          myCommitBatch = null;
          Send(batch);
          ourLog.Trace("Batch closed on " + BackendRevision);
        });
      }

      Logger.Fail("Batch is already opened");
      return Disposable.Empty;
    }

    /// <summary>
    /// Visits the elements of one runnable in order and keeps a single response. Once a commit
    /// fails, later commits are skipped. Actions are only logged and turn the response into success
    /// unless it already failed.
    /// </summary>
    private class RequestExecutor : IAlterRunnableVisitor
    {
      private BackendAlter self;
      private IAlterResponse myResult;

      public RequestExecutor(BackendAlter self)
      {
        this.self = self;
      }

      public void Visit(AlterCommit commit)
      {
        // Only a failure sticks, so a retry response can be replaced by a later commit's result.
        if (myResult is FailedAlterResponse)
          return;

        myResult = self.RequestExecute(commit);
      }

      public void Visit(AlterAction action)
      {
        ourLog.Trace($"skipping alter action {action.Request.GetType().Name}");
        if (!(myResult is FailedAlterResponse))
          myResult = SuccessAlterResponse.Instance;
      }

      public IAlterResponse CollectResponse()
      {
        // A runnable with no elements counts as failed.
        return myResult ?? new FailedAlterResponse("The runnable is empty");
      }
    }

    private static readonly IndentedLogger ourLog = new IndentedLogger(Logger.GetLogger<BackendAlter>(), "  ");

    /// Execute batch in the given lock
    public async Task Request(string alterName, IAlterRunnable runnable)
    {
      var needWriteLock = AlterHacks.NeedWriteLock(runnable);
      ourLog.Trace($"Alter batch received: {alterName}, write lock needeed: {needWriteLock}");
      // The runnable is enqueued before yielding, so several Request calls can be drained by one
      // ProcessQueue. Later calls then find the queue empty and return.
      myRequestsQueue.Enqueue(runnable);

      await myAlterScheduler.Yield();

      if (needWriteLock)
      {
        var sw = Stopwatch.StartNew();
        myLocks.ExecuteOrQueueWhenNoReadLocks(myLifetime, "Alter::ProcessQueue(writelock)", () =>
        {
          // The warning fires when more than 400 ms passed between the request and the moment no
          // read locks remained.
          if (sw.ElapsedMilliseconds > 400)
            ourLog.Warn("Readlocks were not released in timely manner using polite interrupts, " + 
                        $"elapsed time: {sw.ElapsedMilliseconds}ms");
          ProcessQueue();
        }, TimeSpan.FromMilliseconds(500));
      }
      else
      {
        await myLocks.Tasks.YieldTo(myLifetime, Scheduling.MainDispatcherFreeBackground);
        ProcessQueue();
      }
    }

    // Called only in main thread
    [Guard(Rgc.Guarded)]
    public void ProcessQueue()
    {
      myLocks.AssertMainThread();

      if (myRequestsQueue.IsEmpty)
        return;

      // The read lock encloses the batch. Everything the executors commit while the queue drains
      // is sent together when the batch is disposed, before the lock is released.
      using (myLocks.UsingReadLock())
      {
        using (CommitBatch())
        {
          while (myRequestsQueue.TryDequeue(out var runnable))
          {
            // ProcessingRequest reports this runnable for the duration of its visit.
            using (this.LocalReplaceCookie(t => t.myProcessingRequest, runnable))
              using (ourLog.Indent())
              {
                var requestExecutor = new RequestExecutor(this);
                runnable.Accept(requestExecutor);
              }
          }
        }
      }
    }

    /// Execute batch in given lock, return commit outcome
    public IAlterResponse RequestExecute(AlterCommit commit)
    {
      ourLog.Trace("Alter request received: " + commit.Id);
      // Suppose the backend is at revision A. A commit with Parent A and Id B moves it to B, and
      // the commit is sent before its executor runs, so commits made by the executor chain from B.
      // A commit with Parent C returns Retry and changes nothing.
      if (myBackendAlterModel.BackendRevision.Value == commit.Parent)
      {
        ourLog.Trace($"accepted, promote version {commit.Parent} -> {commit.Id}, doing...");
        myBackendAlterModel.BackendRevision.Value = commit.Id;
        Send(commit);

        using (ourLog.Indent())
        {
          var handler = myRegistry.TryFindExecutor(commit.AlterRequest);
          if (handler == null)
          {
            // A no-op request needs no executor and still succeeds.
            if (commit.AlterRequest is NopAlterRequest)
              return SuccessAlterResponse.Instance;
              
            ourLog.Error("Unable to find backend executor for alter request: " +
                          $"Type: {commit.AlterRequest.GetType().QuoteIfNeeded()}, " +
                          $"Request: {commit.AlterRequest}");
            return new FailedAlterResponse("Handler for alter request wasn't found");
          }

          // The executor receives this instance, so it can call Commit or ExecuteAlterAction while
          // the batch is open.
          handler.Do(this, commit.AlterRequest);
        }

        return SuccessAlterResponse.Instance;
      }

      ourLog.Trace($"retry: backend version {myBackendAlterModel.BackendRevision.Value}, " +
                   $"but proposed change is based on {commit.Parent})");
      return RetryAlterResponse.Instance;
    }

    /// Execute batch in given lock, freeze change
    public void Commit([NotNull] string message, [NotNull] IAlterRequest request)
    {
      myLocks.LogAssertGuarded();

      // The commit's parent is the current revision, and the revision moves to the new id at once.
      // Two consecutive calls therefore chain, for example A to B and then B to C.
      var commit = myAlterSerializer.CreateCommit(myBackendAlterModel.BackendRevision.Value, request, message);
      ourLog.Trace($"Commiting alter request: {message} ({commit.Parent} -> {commit.Id})");
      ourLog.Trace($"   alter request dump: {request} (id: {commit.Id})");
      myBackendAlterModel.BackendRevision.Value = commit.Id;

      if (Send(commit))
        ourLog.Trace($"   commited, promote version {commit.Parent} -> {commit.Id}");
      else
        ourLog.Trace("   added  to the current batch");
    }

    /// Execute batch in given lock, freeze change
    public void ExecuteAlterAction([NotNull] string message, [NotNull] IAlterRequest request)
    {
      myLocks.LogAssertGuarded();

      ourLog.Trace($"Executing alter action: {message} (current revision: {myBackendAlterModel.BackendRevision.Value})");

      ourLog.Trace($"   alter action dump: {request}");

      // Unlike Commit, an action leaves the backend revision unchanged.
      if (Send(new AlterAction(request)))
        ourLog.Trace("   sent");
      else
        ourLog.Trace("   added  to the current batch");
    }

    private AlterBatch.Builder myCommitBatch;
    private readonly IShellLocks myLocks;
    private readonly BackendAlterModel myBackendAlterModel;
    private readonly AlterSerializer myAlterSerializer;
    private readonly InprocessAlterScheduler myAlterScheduler;
    private readonly Lifetime myLifetime;
    private readonly AlterExecutorsRegistry<IBackendAlterExecutor> myRegistry;
    private IAlterRunnable myProcessingRequest;

    /// <summary>
    /// Returns true when the events fired immediately and false when the runnable was only added to
    /// the open batch.
    /// </summary>
    private bool Send([NotNull] IAlterRunnable runnable)
    {
      if (myCommitBatch == null)
      {
        using (myCommitForbiddenGuard.Cookie())
          myBackendAlterModel.OnCommitted.Fire(runnable);
        
        myBackendAlterModel.AfterCommited.Fire(runnable);
        return true;
      }
      myCommitBatch.Add(runnable);
      return false;
    }
  }

  /// <summary>
  /// Collects the commits visited after the commit whose id equals the needle, until an end marker
  /// whose Start is the needle. For the sequence commit X (id n), commit Y, commit Z, end marker
  /// (Start n), commit W, the result is X with [Y, Z].
  /// </summary>
  public class CallNextOutcomeFinder : IAlterRunnableVisitor
  {
    private readonly AlterRevisionId needleId;
    private AlterCommit myStart;
    private bool myFinishFound;
    private FrugalLocalList<AlterCommit> myResult;
    
    public AlterCommit Start => myStart;
    public bool FinishFound => myFinishFound;


    public CallNextOutcomeFinder(AlterRevisionId needleId)
    {
      this.needleId = needleId;
    }

    public void Visit(AlterCommit commit)
    {
      if (commit.Id == needleId)
      {
        myStart = commit;
        return;
      }

      // Commits before the start are ignored, and so are commits after the finish. If the end
      // marker comes before the start commit, the list stays empty.
      if (myStart != null && !myFinishFound)
        myResult.Add(commit);
    }

    public void Visit(AlterAction action)
    {
      if (action.Request is AlterEndMarker endMarker && endMarker.Start == needleId)
        myFinishFound = true;
    }

    /// <summary>
    /// Returns null unless both the start commit and its end marker were seen.
    /// </summary>
    public (AlterCommit, IReadOnlyCollection<AlterCommit>)? GetResult() 
      => myFinishFound && myStart != null ? (myStart, myResult.ToArray()) : (((AlterCommit, IReadOnlyCollection<AlterCommit>)?) null);
  }

  [ZoneMarker]
  public class ZoneMarker : IRequire<IVisualStudioAlterZone> { }
}
