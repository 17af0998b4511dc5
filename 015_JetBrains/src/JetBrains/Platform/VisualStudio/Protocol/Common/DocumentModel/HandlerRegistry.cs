/*
 * Keeps one handler per running document id in a dictionary guarded by a single lock. An entry is
 * removed in any of three cases: the lifetime passed to AddHandler ends, or the frontend reports
 * the document id as unbound. When the registry's own lifetime terminates, every entry is cleared.
 */
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Rd.Impl;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.DocumentModel
{
  public abstract class HandlerRegistry<T>
  {
    private readonly ILogger myLogger;

    protected HandlerRegistry(Lifetime lifetime, IRunningDocumentsFrontToBackInterop runningDocumentsFrontToBackInterop, ILogger logger)
    {
      myLogger = logger;

      // Field initializers run before this constructor body, so myLockObject and the dictionary
      // already exist when these callbacks are registered.
      lifetime.OnTermination(() =>
      {
        lock (myLockObject)
        {
          myIdToHandler.Clear();
        }
      });

      runningDocumentsFrontToBackInterop.UnboundDocumentId.Advise(lifetime, RemovedHandlerImpl);
    }

    private readonly IDictionary<RunningDocumentId, T> myIdToHandler = new Dictionary<RunningDocumentId, T>();
    private readonly object myLockObject = new object();

    private void AddHandlerImpl(RunningDocumentId documentId, T handler)
    {
      myLogger.Verbose("Add handler for {0}", documentId);
      lock (myLockObject)
      {
        // Indexer assignment replaces an earlier handler for the same id instead of throwing.
        myIdToHandler[documentId] = handler;
      }
    }

    private void RemovedHandlerImpl(RunningDocumentId documentId)
    {
      myLogger.Verbose("Remove handler for {0}", documentId);
      lock (myLockObject)
      {
        myIdToHandler.Remove(documentId);
      }
    }


    public void AddHandler(Lifetime lifetime, RunningDocumentId documentId, T handler)
    {
      // The removal at lifetime end works by id alone, so it also drops any handler that later
      // replaced this one under the same id.
      lifetime.Bracket(() => AddHandlerImpl(documentId, handler), () => RemovedHandlerImpl(documentId));
    }


    public T GetHandler(RunningDocumentId documentId)
    {
      lock (myLockObject)
      {
        if (!myIdToHandler.TryGetValue(documentId, out var result))
        {
          // On a miss the error is logged and default(T) is returned, which is null for reference
          // types; use TryGetHandler when absence is expected.
          Logger.LogError("No handler registered for {0}", documentId);
        }
        return result;
      }
    }

    public bool TryGetHandler(RunningDocumentId documentId, out T value)
    {
      lock (myLockObject)
      {
        return myIdToHandler.TryGetValue(documentId, out value);
      }
    }
  }
}
