/*
 * Adds a Visual Studio step to EnsureWritableHandler: the frontend decides whether files may be
 * written. Before each request, the running documents involved are locked under a freshly
 * generated owner string, and the owner and IDs are recorded in myLockedDocumentIds.
 * OnMakingWritable runs the base handler, locks the remaining files, sends their IDs and paths to
 * TryMakeWritable, and copies the result back into args. QueryIsWritable locks a single document
 * and forwards the query. The recorded locks are held until a modification finishes or the
 * component's lifetime ends, and both of those paths release every recorded lock at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Collections;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.IDE;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.Util;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.Backend.IDE
{
  [SolutionComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  public class VsEnsureWritableHandler : EnsureWritableHandler
  {
    private readonly IVsEnsureWritableHandlerBackToFrontInterop myVSEnsureWritableHandlerBackToFrontInterop;
    private readonly IRunningDocuments myRunningDocuments;
    private readonly ILogger myLogger;

    /// <summary>
    /// Maps each owner string to the running document IDs locked under it. Unlocking must pass that
    /// same owner, so the map keeps the pairing.
    /// </summary>
    private readonly OneToListMap<string, RunningDocumentId> myLockedDocumentIds =
      new OneToListMap<string, RunningDocumentId>();

    public VsEnsureWritableHandler(Lifetime lifetime, ISolution solution, IShellLocks locks, 
                                   IVsEnsureWritableHandlerBackToFrontInterop vsEnsureWritableHandlerBackToFrontInterop,
                                   IRunningDocuments runningDocuments, ILogger logger)
      : base(solution, locks)
    {
      myVSEnsureWritableHandlerBackToFrontInterop = vsEnsureWritableHandlerBackToFrontInterop;
      myRunningDocuments = runningDocuments;
      myLogger = logger;

      // Releases any locks still recorded when the component's lifetime terminates.
      lifetime.OnTermination(ClearLockedDocuments);
    }

    protected override void OnMakingWritable(MakingWritableEventArgs args)
    {
      // Empty arguments return before logging or any other work.
      if (args.IsEmpty)
        return;

      myLogger.Trace("OnMakingWritable InMemoryEditsAllowed={0}: Files={1}, Paths={2}, SkipOpen={3}", args.IsInMemoryEditsAllowed, args.FilesToMakeWritable.QuoteListIfNeeded(),
                     args.PathsToMakeWritable.QuoteListIfNeeded(), args.SkipOpen.QuoteListIfNeeded());

      var documentManager = DocumentManager.GetInstance(base.Solution);
      // A new GUID per call keeps owners distinct, e.g. "VsEnsureWritableHandler" followed by a
      // fresh GUID. Two overlapping requests therefore never share an owner.
      var documentOwner = nameof(VsEnsureWritableHandler) + Guid.NewGuid();
      IList<RunningDocumentId> lockedDocumentIds = EmptyList<RunningDocumentId>.Instance;
      // The base handler runs first. If it leaves args empty, the method returns without locking
      // anything or contacting the frontend.
      base.OnMakingWritable(args);
      if (args.IsEmpty)
        return;

      // Only VsDocumentWhidbey documents are locked and yield IDs. Files of other document types
      // get no lock, but their paths are still sent below.
      lockedDocumentIds = args.FilesToMakeWritable
                              .Select(projectFile => documentManager.GetOrCreateDocument(projectFile))
                              .OfType<VsDocumentWhidbey>() // the only doc type supported now 
                              .Select(document => myRunningDocuments.LockDocument(document, documentOwner))
                              .ToList();
      myLockedDocumentIds.AddValueRange(documentOwner, lockedDocumentIds);

      // Locations of the files are unioned with the extra paths. Union drops duplicates, so a path
      // listed both ways is sent once.
      var interopArgs = new MakingWritableInteropArgs(lockedDocumentIds,
                                                args.FilesToMakeWritable.Select(projectFile => projectFile.Location)
                                                    .Union(args.PathsToMakeWritable)
                                                    .Select(path => path.ToVirtualFileSystemPath())
                                                    .ToList(), args.IsInMemoryEditsAllowed);
      var result = myVSEnsureWritableHandlerBackToFrontInterop.TryMakeWritable(interopArgs);
      args.Result = result.Result;
      args.Message = result.Message;
    }

    protected override void OnModificationFinished(ModificationFinishedEventArgs args)
    {
      base.OnModificationFinished(args);
      // Drops every lock taken since the last clear, including locks taken by QueryIsWritable,
      // after the base class has handled the event.
      ClearLockedDocuments();
    }

    private void ClearLockedDocuments()
    {
      // Each unlock is wrapped in myLogger.Catch. The map is cleared after the loop, so entries
      // are not kept for a retry.
      foreach (var (documentOwner, lockedDocumentIds) in myLockedDocumentIds)
      {
        foreach (var documentId in lockedDocumentIds)
          myLogger.Catch(() => myRunningDocuments.UnlockDocument(documentId, documentOwner));
      }
      myLockedDocumentIds.Clear();
    }

    protected override QueryIsWritableResult QueryIsWritable(IProjectFile projectFile)
    {
      var document = DocumentManager.GetInstance(base.Solution).GetOrCreateDocument(projectFile);
      // The lock taken here is recorded like the others and stays in place until
      // ClearLockedDocuments runs.
      var documentOwner = "QueryIsWritable" + Guid.NewGuid();
      var lockedDocumentId = myRunningDocuments.LockDocument(document, documentOwner);

      myLockedDocumentIds.Add(documentOwner, lockedDocumentId);

      var result = myVSEnsureWritableHandlerBackToFrontInterop.QueryIsWritable(projectFile.Location.ToNativeFileSystemPath(),
                                                   lockedDocumentId);

      myLogger.Trace("QueryIsWritable {0}: {1}", projectFile, result);
      return result;
    }
  }
}
