/*
 * Keeps an in-memory mirror of the Visual Studio debugger's breakpoint collection for one
 * solution, pairing each EnvDTE breakpoint with a descriptor that records its properties, indexing
 * descriptors by file path and publishing them through the observable list All. Debugger change
 * notifications flow into an unguarded signal and are grouped over 100 ms before triggering
 * Synchronize, which diffs the live collection against the caches and applies the additions and
 * removals. Edits to documents are grouped separately and rebuild each affected file's descriptors
 * with fresh coordinates, while a project item change on a file with breakpoints drops every cache
 * and resyncs. The caches are shared by all these paths under myLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using JetBrains.Application;
using JetBrains.Application.changes;
using JetBrains.Application.Extensions;
using JetBrains.Application.Logging;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Annotations;
using JetBrains.Diagnostics;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.VsIntegration.Shell.EnvDte;
using Logger=JetBrains.Util.Logging.Logger;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints
{
  [SolutionComponent(Instantiation.DemandAnyThread)]
  public class VsBreakpointsSynchronizer : IBreakpointsSynchronizer
  {
    /// <summary>
    /// Together with RetryTimeout this bounds the wait for the debugger's breakpoint collection to
    /// five attempts spaced RetryTimeout seconds apart.
    /// </summary>
    private const int InitRetryCount = 5;
    private const int RetryTimeout = 5;
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly VsDebuggerInternalWrapper myVSDebuggerInternal;
    /// <summary>
    /// Maps a file path to the descriptors whose Location is that path; IsDescriptorSaved,
    /// HasBreakpoints and GetDescriptors read it.
    /// </summary>
    [NotNull] private readonly OneToSetMap<VirtualFileSystemPath, IVsBreakpointDescriptor> myFileSystemPathCache;
    /// <summary>
    /// Maps each descriptor to the EnvDTE breakpoint it was built from; it is the only route from a
    /// descriptor back to the debugger object, and VerifySync compares its count with All.
    /// </summary>
    [NotNull] private readonly Dictionary<IVsBreakpointDescriptor, IEnvDteBreakpoint> myDescriptorsCache;
    /// <summary>
    /// Paths of edited documents gathered between firings of DocumentGroupingEvent and drained by
    /// OnDocumentChanged.
    /// </summary>
    [NotNull] private readonly HashSet<VirtualFileSystemPath> myDirtyPaths = new HashSet<VirtualFileSystemPath>();
    [NotNull] private readonly object myLock = new object();
    [NotNull] private static readonly ILogger ourLog = Logger.GetLogger(typeof (VsBreakpointsSynchronizer));
    /// <summary>
    /// Read from DTE on every access; it can be null until the debugger is ready, which is why
    /// MakeInitialSync retries.
    /// </summary>
    [CanBeNull] private IEnvDteBreakpoints Breakpoints { get { return myDte.Debugger.Breakpoints; } }
    private readonly IEnvDteWrapper myDte;
    /// <summary>
    /// Receives raw change notifications from the debugger; it stays null when the constructor
    /// returns early because async behaviour is prohibited.
    /// </summary>
    private readonly SimpleSignal myBreakpointChangedUnguarded;
    [NotNull] public SimpleSignal BreakpointsChanged { get; }
    [NotNull] public GroupingEvent SynchronizationGroupintEvent { get; }
    [NotNull] public GroupingEvent DocumentGroupingEvent { get; }
    [NotNull] public IListEvents<IVsBreakpointDescriptor> All { get; }

    /// <summary>
    /// Both grouping events coalesce notifications arriving within this window into a single call.
    /// </summary>
    private static readonly TimeSpan ourSynchronizationGroupingTimespan = TimeSpan.FromMilliseconds(100);

    public VsBreakpointsSynchronizer([NotNull] Lifetime lifetime, 
      [NotNull] IEnvDteWrapper dte, 
      [NotNull] ISolution solution,
      ChangeManager changeManager, 
      DocumentManager documentManager,
      [NotNull] VsDebuggerInternalWrapper vsDebuggerInternal)
    {
      myDte = dte;
      mySolution = solution;
      myVSDebuggerInternal = vsDebuggerInternal;

      myFileSystemPathCache = new OneToSetMap<VirtualFileSystemPath, IVsBreakpointDescriptor>();
      myDescriptorsCache = new Dictionary<IVsBreakpointDescriptor, IEnvDteBreakpoint>();
      All = new ListEvents<IVsBreakpointDescriptor>(lifetime, "VsBreakpoints.All");
      BreakpointsChanged = new SimpleSignal(lifetime, "VsBreakpoints.Changed.Guarded");
      SynchronizationGroupintEvent = solution.Locks.GroupingEvents.CreateEvent(lifetime, "VsBreakpoints.SynchronizationGroupingEvent", ourSynchronizationGroupingTimespan, Rgc.Guarded);
      DocumentGroupingEvent = solution.Locks.GroupingEvents.CreateEvent(lifetime, "VsBreakpoints.DocumentChangedGroupingEvent", ourSynchronizationGroupingTimespan, Rgc.Guarded, OnDocumentChanged);

      // When the dispatcher forbids async work, nothing is subscribed and no sync is scheduled, so
      // All stays empty for this instance.
      if (solution.Locks.Dispatcher.IsAsyncBehaviorProhibited)
        return;

      myBreakpointChangedUnguarded = new SimpleSignal(lifetime, "VsBreakpoints.Changed.Unguarded");
      // Debugger changes go two ways: to BreakpointsChanged under the reentrancy guard, and into
      // the grouping event whose output runs Synchronize, which asserts that guard.
      myBreakpointChangedUnguarded.FlowIntoGuarded_NoReplay(lifetime, BreakpointsChanged, solution.Locks.ReentrancyGuard);
      myBreakpointChangedUnguarded.FlowInto(lifetime, SynchronizationGroupintEvent.Incoming);
      SynchronizationGroupintEvent.Outgoing.Advise(lifetime, () => Synchronize());

      ourLog.WhenTraceEnabled(lifetime, solution.Locks, lt => All.LogChanges(lt, ourLog));
      ourLog.WhenTraceEnabled(lifetime, solution.Locks, lt => BreakpointsChanged.Advise(lt, () => ourLog.Trace("BreakPointsChanged event")));

      AdviseToChanges(lifetime, changeManager, documentManager);
      MakeInitialSync(lifetime);
    }

    private void MakeInitialSync(Lifetime lifetime)
    {
      // Without the internal debugger's breakpoint collection there is no change feed to follow,
      // so no initial sync is queued either.
      var breakpoints = myVSDebuggerInternal.Breakpoints;
      if (breakpoints != null)
      {
        breakpoints.Changed.FlowInto(lifetime, myBreakpointChangedUnguarded);
      }
      else
      {
        Logger.Fail("IDebuggerInternal.Breakpoints is not available");
        return;
      }

      // dte.Debugger.Breakpoints == null for a while after solution is opened. Probably WHILE Launch.Activate didn't executed
      // Launch.Activate is executed only once per VS instance lifetime. It's not easy to find out if Launch.Activate are already activated 
      int retryCount = InitRetryCount;
      // A child lifetime owns the recurring job so it can be ended on the first successful
      // Synchronize or when retries run out, without ending the component's own lifetime.
      Lifetimes.LifetimeDefinition initializationLifetime = Lifetime.Define(lifetime);
      TimeSpan initialSyncInterval = TimeSpan.FromSeconds(RetryTimeout);
      mySolution.Locks.QueueRecurring(
        initializationLifetime.Lifetime, "VsBreakpointSynchronizer.InitialSync",
        initialSyncInterval, () =>
        {
          if (Synchronize())
          {
            initializationLifetime.Terminate();
            return;
          }

          // Example: starting at 5, failed runs leave 4, 3, 2, 1 and then 0, at which point the
          // job stops and a failure is logged.
          if (--retryCount <= 0)
          {
            initializationLifetime.Terminate();
            Logger.Fail("Failed to wait dte.Debugger.Breakpoints not null");
          }
        });
    }

    private void AdviseToChanges(Lifetime lifetime, ChangeManager changeManager, DocumentManager documentManager)
    {
      changeManager.Changed.Advise(lifetime, c =>
      {
        var projectItemChanges = c.ChangeMap.GetChanges<ProjectItemChange>();
        if (projectItemChanges != null)
        {
          lock (myLock)
          {
            foreach (var change in projectItemChanges)
            {
              var fileSystemPath = change.ProjectItem.Location;
              // Any project item change that touches a file with cached breakpoints drops all the
              // caches and resynchronizes. The return skips the document handling for this whole
              // change batch, because the full sync already covers it.
              if (myFileSystemPathCache.ContainsKey(fileSystemPath))
              {
                All.Clear();
                myDescriptorsCache.Clear();
                Purge();
                Synchronize();
                return;
              }
            }
          }

          // Document changes only mark paths dirty; the rebuild happens after grouping in
          // OnDocumentChanged, so a burst of edits causes one pass.
          var dirtyDocuments = c.ChangeMap.GetChanges<DocumentChange>();
          if (dirtyDocuments != null)
          {
            foreach (var dirtyDocument in dirtyDocuments)
            {
              // Documents that are not project files, or have no location, are ignored.
              var file = documentManager.TryGetProjectFile(dirtyDocument.Document);
              if (file != null)
              {
                var path = file.Location;
                if (path != null)
                {
                  myDirtyPaths.Add(path);
                  DocumentGroupingEvent.FireIncoming();
                }
              }
            }
          }
        }
      });
    }

    /// <summary>
    /// For each dirty path, every cached descriptor is invalidated and replaced by one read again
    /// from the same EnvDTE breakpoint, so line and column follow the debugger's current position
    /// after the edit. The dirty set is copied and cleared first so paths added meanwhile wait for
    /// the next firing.
    /// </summary>
    private void OnDocumentChanged()
    {
      lock (myLock)
      {
        var paths = myDirtyPaths.ToList();
        myDirtyPaths.Clear();
        foreach (var path in paths)
        {
          // Copied because the loop removes from and adds to this same map.
          var descriptors = myFileSystemPathCache.GetReadOnlyValues(path).ToList();
          foreach (var descriptor in descriptors)
          {
            var vsBreakpoint = myDescriptorsCache[descriptor];
            if (vsBreakpoint == null)
            {
              Logger.Fail("can't found breakpoint descriptor for {0}", descriptor);
              continue;
            }

            // Holders of the old descriptor can see through IsValid that it is stale.
            descriptor.IsValid = false;
            myDescriptorsCache.Remove(descriptor);

            myFileSystemPathCache.Remove(descriptor.Location, descriptor);
            All.Remove(descriptor);

            // When TryCreate gives null the breakpoint is left out of every cache; a later
            // Synchronize will see it as added.
            var newVsBreakpoint = DelegateVsBreakpoint.TryCreate(vsBreakpoint);
            if (newVsBreakpoint == null)
              continue;

            var coords = new DocumentCoords(newVsBreakpoint.FileLine, newVsBreakpoint.FileColumn);
            var newDescriptor = new BreakpointDescriptor(
                newVsBreakpoint.Location,
                newVsBreakpoint.Type,
                newVsBreakpoint.Condition,
                newVsBreakpoint.Enabled,
                newVsBreakpoint.BreakWhenHit,
                newVsBreakpoint.Tag,
                coords);

            // The new descriptor points at the same EnvDTE object, so FindVsBreakpointSlow2 still
            // reaches it.
            myDescriptorsCache[newDescriptor] = vsBreakpoint;
            myFileSystemPathCache.Add(newVsBreakpoint.Location, newDescriptor);
            All.Add(newDescriptor);
          }
        }
      }
    }

    /// <summary>
    /// Clears only the path index; full resets also clear All and myDescriptorsCache, as VerifySync
    /// and the project item handler do.
    /// </summary>
    public void Purge()
    {
      lock (myLock) myFileSystemPathCache.Clear();
    }

    public bool HasBreakpoints([NotNull] VirtualFileSystemPath path)
    {
      lock (myLock) return myFileSystemPathCache.ContainsKey(path);
    }

    [NotNull]
    public IReadOnlyCollection<IVsBreakpointDescriptor> GetDescriptors([NotNull] VirtualFileSystemPath path)
    {
      // Returns a copy taken under the lock, so callers can enumerate it while the caches change.
      lock (myLock)
        return myFileSystemPathCache[path].ToList();
    }

    /// <summary>
    /// Returns false when DTE has no breakpoint collection yet, leaving the caches untouched;
    /// MakeInitialSync retries on that. Otherwise it computes the diff, applies it and verifies
    /// counts, all under myLock.
    /// </summary>
    private bool Synchronize()
    {
      mySolution.Locks.ReentrancyGuard.AssertGuarded();

      lock (myLock)
      {
        var added = new LocalList<IEnvDteBreakpoint>();
        var removed = new LocalList<IVsBreakpointDescriptor>();
        var vsBreakpoints = new JetHashSet<IEnvDteBreakpoint>();

        var breakpoints = Breakpoints;
        if (breakpoints == null)
          return false;
        
        
        CalculateAddedRemoved(breakpoints, vsBreakpoints, ref removed, ref added);
        ApplyDiff(ref removed, ref added);
        VerifySync();
      }

      return true;
    }

    /// <summary>
    /// Looks only among descriptors cached under the live breakpoint's file and returns the one
    /// whose EnvDTE object equals it.
    /// </summary>
    private bool IsDescriptorSaved(IEnvDteBreakpoint vsBreakpoint, out IVsBreakpointDescriptor savedDescriptor)
    {
      lock (myLock)
      {
        var path = vsBreakpoint.File.ParseVirtualPathSafe(InteractionContext.SolutionContext);
        foreach (var presentDescriptor in myFileSystemPathCache[path])
        {
          IEnvDteBreakpoint presentBreakpoint;
          if (myDescriptorsCache.TryGetValue(presentDescriptor, out presentBreakpoint)
            && Equals(presentBreakpoint, vsBreakpoint))
          {
            savedDescriptor = presentDescriptor;
            return true;
          }
        }
      }
      savedDescriptor = null;
      return false;
    }

    /// <summary>
    /// A live breakpoint with no saved descriptor is added; one whose saved descriptor differs from
    /// a fresh snapshot under BreakpointDescriptorFullComparer is both removed and re-added. The
    /// second loop removes cached breakpoints missing from the live set gathered in vsBreakpoints.
    /// Example: cache holds A and B, live holds A with a new condition and C, giving removed A's
    /// old descriptor and B, and added A and C.
    /// </summary>
    private void CalculateAddedRemoved(IEnvDteBreakpoints breakpoints, ISet<IEnvDteBreakpoint> vsBreakpoints,
      ref LocalList<IVsBreakpointDescriptor> removed, ref LocalList<IEnvDteBreakpoint> added)
    {
      foreach (IEnvDteBreakpoint vsBreakpoint in breakpoints)
      {
        if (vsBreakpoint == null)
          continue;

        IVsBreakpointDescriptor savedDescriptor;
        bool isSaved = IsDescriptorSaved(vsBreakpoint, out savedDescriptor);
        BreakpointDescriptor newDescriptor = CreateBreakpointDescriptor(vsBreakpoint);

        ourLog.Trace("Breakpoint2.File = {0}", vsBreakpoint.File);
        vsBreakpoints.Add(vsBreakpoint);

        if (isSaved)
        {
          if (!BreakpointDescriptorFullComparer.Instance.Equals(savedDescriptor, newDescriptor))
          {
            removed.Add(savedDescriptor);
            added.Add(vsBreakpoint);
          }
        }
        else
        {
          added.Add(vsBreakpoint);
        }
      }

      foreach (var presentDescriptorPair in myDescriptorsCache)
      {
        var vsBreakpoint = presentDescriptorPair.Value;
        if (!vsBreakpoints.Contains(vsBreakpoint))
        {
          try
          {
            var trace = presentDescriptorPair.Value.Tag;
            ourLog.Warn("Purge valid breakpoint pointer.");
          }
          catch (COMException ) { }

          removed.Add(presentDescriptorPair.Key);
        }
      }

    }

    /// <summary>
    /// Snapshots the breakpoint's current location, type, condition, enabled state, break flag, tag
    /// and position through DelegateVsBreakpoint.
    /// </summary>
    private static BreakpointDescriptor CreateBreakpointDescriptor(IEnvDteBreakpoint vsBreakpoint)
    {
      var delegateBreakpoint = DelegateVsBreakpoint.Create(vsBreakpoint);
      return new BreakpointDescriptor(delegateBreakpoint.Location, delegateBreakpoint.Type, delegateBreakpoint.Condition, delegateBreakpoint.Enabled, delegateBreakpoint.BreakWhenHit, delegateBreakpoint.Tag, 
        new DocumentCoords(delegateBreakpoint.FileLine, delegateBreakpoint.FileColumn));
    }

    /// <summary>
    /// Removals run before additions, so a breakpoint in both lists ends with only its new
    /// descriptor; each item updates all three caches together.
    /// </summary>
    private void ApplyDiff(ref LocalList<IVsBreakpointDescriptor> removed, ref LocalList<IEnvDteBreakpoint> added)
    {
      foreach (var descriptor in removed)
      {
        myFileSystemPathCache.Remove(descriptor.Location, descriptor);
        myDescriptorsCache.Remove(descriptor);
        All.Remove(descriptor);
      }

      foreach (var vsBreakpoint in added)
      {
        var descriptor = CreateBreakpointDescriptor(vsBreakpoint);

        myFileSystemPathCache.Add(descriptor.Location, descriptor);
        // Dictionary.Add throws if an equal descriptor is already a key.
        myDescriptorsCache.Add(descriptor, vsBreakpoint);
        All.Add(descriptor);
      }
    }

    /// <summary>
    /// If the descriptor map and All disagree in count, all caches are emptied; the next
    /// Synchronize then sees every live breakpoint as new and rebuilds them.
    /// </summary>
    private void VerifySync()
    {
      if (myDescriptorsCache.Count != All.Count)
      {
        TraceState("Out of sync");
        All.Clear();
        myDescriptorsCache.Clear();
        Purge();
      }
    }

    /// <summary>
    /// Gives null when the descriptor has no cached breakpoint or the breakpoint no longer
    /// responds; with cacheValues the result is wrapped in CachedVsBreakpoint together with the
    /// descriptor.
    /// </summary>
    [CanBeNull]
    public IVsBreakpointInformation GetValidFullBreakpoint(IVsBreakpointDescriptor descriptor, bool cacheValues = false)
    {
      mySolution.Locks.AssertMainThread();

      var breakpoint = FindVsBreakpointSlow2(descriptor);
      if (breakpoint == null)
        return null;

      var delegateBreakpoint = DelegateVsBreakpoint.Create(breakpoint);
      if (!cacheValues)
        return delegateBreakpoint;
      
      return new CachedVsBreakpoint(delegateBreakpoint, descriptor);
    }

    /// <summary>
    /// Linear scan of the live collection for the first breakpoint whose Tag equals id; null when
    /// the collection is unavailable or nothing matches.
    /// </summary>
    [CanBeNull]
    private IEnvDteBreakpoint FindVsBreakpointSlow(string id)
    {
      mySolution.Locks.AssertMainThread();

      var breakpoints = Breakpoints;
      if (breakpoints == null)
        return null;

      foreach (var breakpoint in breakpoints)
      {
        if (breakpoint == null) continue;
        if (breakpoint.Tag != id) continue;

        return breakpoint;
      }
      return null;
    }

    public void CreateSimpleBreakpoint(IProjectFile file, DocumentCoords coords)
    {
      var location = file.Location;
      CreateSimpleBreakpoint(location.ToNativeFileSystemPath(), coords);
    }

    public void CreateSimpleBreakpoint(FileSystemPath fileSystemPath, DocumentCoords coords)
    {
      lock (myLock)
      {
        int line = (int) coords.Line.Plus1();
        int column = (int) coords.Column.Plus1();
        var path = fileSystemPath.FullPath;
        if (path.Length >= 260)
        {
          Logger.LogMessage(LoggingLevel.WARN, "Breakpoint requested for long file path not supported by EnvDTE.Breakpoints");
          return;
        }

        // A null collection fails this assertion before Add is reached.
        Assertion.Assert(Breakpoints != null, "Breakpoints != null");
        Breakpoints.Add("", path, line, column);
      }
    }

    public void CreateTracePoint([NotNull] IProjectFile file, DocumentCoords coords, string traceMessage)
    {
      var location = file.Location;
      CreateTracePoint(location.ToNativeFileSystemPath(), coords, traceMessage);
    }

    /// <summary>
    /// Uses the same one-based conversion as CreateSimpleBreakpoint, but a missing collection logs
    /// a failure and returns instead of asserting.
    /// </summary>
    public void CreateTracePoint([NotNull] FileSystemPath fileSystemPath, DocumentCoords coords, string traceMessage)
    {
      lock (myLock)
      {
        int line = (int) coords.Line.Plus1();
        int column = (int) coords.Column.Plus1();

        var breakpoints = Breakpoints;
        if (breakpoints == null)
        {
          Logger.Fail("Breakpoints are not available");
          return;
        }
        breakpoints.Add("", fileSystemPath.FullPath, line, column);
        // Assumes the breakpoint just added is the last item in the collection, and then turns it
        // into a tracepoint by giving it a message and clearing BreakWhenHit. Unlike
        // CreateSimpleBreakpoint, there is no path length check here.
        var vsBreakpoint = breakpoints.OfType<IEnvDteBreakpoint>().Last();
        var debuggerBreakpoint = Assertion.NotNull(vsBreakpoint, "debuggerBreakpoint != null");
        debuggerBreakpoint.Message = traceMessage;
        debuggerBreakpoint.BreakWhenHit = false;
      }
    }

    /// <summary>
    /// Only the EnvDTE object is changed; the descriptor is replaced when Synchronize next sees the
    /// enabled state differ.
    /// </summary>
    public void SetEnabled(IVsBreakpointDescriptor pointer, bool isEnabled)
    {
      var vsBreakpoint = FindVsBreakpointSlow2(pointer);
      if (vsBreakpoint != null)
        vsBreakpoint.Enabled = isEnabled;
      else
        Logger.Fail("Breakpoint from file {0}:{1} not found", pointer.Location, pointer.DocCoords);
    }

    /// <summary>
    /// Finds the EnvDTE object by descriptor equality, then reads FunctionColumnOffset as a probe;
    /// any exception there gives null, as does a descriptor missing from the cache.
    /// </summary>
    private IEnvDteBreakpoint FindVsBreakpointSlow2(IVsBreakpointDescriptor pointer)
    {
      var vsBreakpoint = myDescriptorsCache.TryGetValue(pointer);
      if (vsBreakpoint != null)
      {
        try
        {
          int column = vsBreakpoint.FunctionColumnOffset;
        }
        catch (Exception)
        {
          return null;
        }
      }
      return vsBreakpoint;
    }

    /// <summary>
    /// Deleting in the debugger leaves the caches as they are until Synchronize notices the
    /// breakpoint is gone.
    /// </summary>
    public void Delete([NotNull] IVsBreakpointDescriptor descriptor)
    {
      var vsBreakpoint = FindVsBreakpointSlow2(descriptor);
      if (vsBreakpoint != null)
        vsBreakpoint.Delete();
      else
        Logger.Fail("Breakpoint from file {0}:{1} not found", descriptor.Location, descriptor.DocCoords);
    }


    /// <summary>
    /// Does nothing unless trace logging is on. Each EnvDTE object is probed through CatchIgnore,
    /// and its tag and file are read only when the probe succeeds.
    /// </summary>
    public void TraceState(string reason)
    {
      lock (myLock)
      {
        if (!ourLog.IsTraceEnabled()) return;

        ourLog.Trace("Trace reason: {3}, myFileSystemPathCache.Count = {0}, myDescriptorsCache.Count = {1}, All.Count = {2}"
            , myFileSystemPathCache.Count, myDescriptorsCache.Count, All.Count, reason);

        ourLog.Trace("myPointers: tag->raw vsbreakpoint");
        foreach (var pointer in myDescriptorsCache)
        {
          bool isValid = Logger.CatchIgnore(() => pointer.Value.FunctionColumnOffset >= 0);
          var tag = isValid ? pointer.Value.Tag : null;
          var path = isValid ? pointer.Value.File : null;

          ourLog.Trace("{0} : IsValid: {1}, tag: {2}, File: {3}", pointer.Key, isValid, tag, path);
        }

        ourLog.Trace("All: descriptors");
        foreach (var breakpoint in All)
          ourLog.Trace("{0} : IsValid: {1}, File: {2}", breakpoint.Tag, breakpoint.IsValid, breakpoint.Location);
      }
    }
  }
}
