/*
 * Serves document requests that arrive from Visual Studio over the Rd protocol, turning running
 * document ids into backend documents and their project files. The shared-project queries run at
 * once under a read lock and return empty results, or do nothing, when the id or its project file
 * cannot be resolved. Creating, locking and releasing document ids are queued to run under a read
 * lock bound to the component lifetime, so callers get tasks back. Document syncing is paused
 * while Visual Studio reports that it is processing events, and the pause ends when it reports
 * that it has stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.impl;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.model2.Interfaces;
using JetBrains.Rd.Reflection;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments
{
  [RdExt]
  [SolutionComponent(InstantiationEx.LegacyDefault)]
  internal class VisualStudioToBackendInteropDocuments : RdExtReflectionBindableBase, IVisualStudioToBackendInteropDocuments
  {
    private readonly IShellLocks myLocks;
    private readonly DocumentToProjectFileMappingStorage myDocumentToProjectFileMappingStorage;
    private readonly IBackendProjectModelLocator myBackendProjectModelLocator;
    private readonly SharedProjectContext mySharedProjectContext;
    private readonly Lifetime myLifetime;
    private readonly DocumentsOnProjectFiles myDocumentsOnProjectFiles;
    private readonly DocumentOperationsImpl myDocumentOperationsImpl;
    private readonly ILogger myLogger;
    private readonly IRunningDocuments myRunningDocuments;
    /// <summary>
    /// Each Next() call ends the previous lifetime, so at most one sync pause is active, and
    /// TerminateCurrent ends whichever pause is current.
    /// </summary>
    private readonly SequentialLifetimes myVisualStudioProcessingLifetimes;

      public VisualStudioToBackendInteropDocuments(
      Lifetime lifetime,
      RdShell rd,
      IShellLocks locks,
      DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage,
      IBackendProjectModelLocator backendProjectModelLocator,
      SharedProjectContext sharedProjectContext,
      IRunningDocuments runningDocuments,
      DocumentsOnProjectFiles documentsOnProjectFiles,
      DocumentOperationsImpl documentOperationsImpl,
      ILogger logger)
    {
      // Binds this extension's protocol members over rd for the component lifetime, so incoming
      // calls can reach the methods below.
      rd.InitBind(this, lifetime);
      myLifetime = lifetime;
      myLocks = locks;
      myDocumentToProjectFileMappingStorage = documentToProjectFileMappingStorage;
      myBackendProjectModelLocator = backendProjectModelLocator;
      mySharedProjectContext = sharedProjectContext;
      myRunningDocuments = runningDocuments;
      myDocumentsOnProjectFiles = documentsOnProjectFiles;
      myDocumentOperationsImpl = documentOperationsImpl;
      myLogger = logger;
      // This is created as a child of the component lifetime, so a pause that is still active ends
      // when the component is torn down.
      myVisualStudioProcessingLifetimes = new SequentialLifetimes(lifetime);
    }

    public IList<IProjectFileSearchDescriptor>
      GetSharedProjectFileSearchDescriptors(RunningDocumentId documentId)
    {
      using (myLocks.UsingReadLock())
      {
        var document = myRunningDocuments.TryFindRunningDocument(documentId);
        // An unknown id gives an empty list rather than an error, and so does a document with no
        // mapped project file.
        if (document == null)
          return EmptyList<IProjectFileSearchDescriptor>.Instance;

        var projectFile = myDocumentToProjectFileMappingStorage.TryGetProjectFile(document);
        if (projectFile == null)
          return EmptyList<IProjectFileSearchDescriptor>.Instance;

        // The list is built while the read lock is still held, so the project model cannot change
        // during the conversion.
        return projectFile.GetSharedProjectFiles().Select(file => file.ToProjectFileSearchDescriptor()).ToList();
      }
    }

    public void SetSharedProjectContext(RunningDocumentId documentId, IProjectSearchDescriptor projectSearchDescriptor)
    {
      using (myLocks.UsingReadLock())
      {
        var document = myRunningDocuments.TryFindRunningDocument(documentId);
        if (document == null)
          return;

        var projectFile = myDocumentToProjectFileMappingStorage.TryGetProjectFile(document);
        if (projectFile == null)
          return;

        var project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor);
        // If the descriptor does not resolve to a backend project, the call is silently ignored
        // and the current context stays as it is.
        if (project != null)
          mySharedProjectContext.SetProjectContext(projectFile, project);
      }
    }

    public Task<RunningDocumentId> GetOrCreateDocumentIdAsync(IProjectFileSearchDescriptor projectFileSearchDescriptor,
      string documentOwner)
    {
      // The delegate runs under a read lock, either at once or after being queued until the lock
      // is free, and the queued work is bound to myLifetime.
      return myLocks.ExecuteOrQueueWithReadLockWhenReadLockAvailable(myLifetime, nameof(GetOrCreateDocumentIdAsync), TimeSpan.FromMilliseconds(1), () =>
      {
        // Only a non-empty absolute location is resolved, and any other descriptor yields
        // RunningDocumentId.Invalid.
        if (!projectFileSearchDescriptor.Location.IsNullOrEmpty() && projectFileSearchDescriptor.Location.IsAbsolute)
        {
          var file = myBackendProjectModelLocator.TryFindProjectFile(projectFileSearchDescriptor);
          // When the location is not a known project file, the document is created from the path
          // alone, so files outside the project model still get ids.
          var document = file != null ? myDocumentsOnProjectFiles.GetOrCreateDocument(file) : myDocumentsOnProjectFiles.GetOrCreateDocument(projectFileSearchDescriptor.Location);
          // The lock is recorded under documentOwner, and ReleaseDocumentIdAsync needs the same
          // owner to undo it.
          var runningDocumentId = myRunningDocuments.LockDocument(document, documentOwner);

          if (myLogger.IsTraceEnabled())
            myLogger.Trace("{0}: {1}", runningDocumentId, file?.ToProjectFileSearchDescriptor() ?? (object) projectFileSearchDescriptor.Location);
          return runningDocumentId;
        }

        return RunningDocumentId.Invalid;
      });
    }

    public Task<bool> LockDocumentAsync(RunningDocumentId documentId, string documentOwner)
    {
      return myLocks.ExecuteOrQueueWithReadLockWhenReadLockAvailable(myLifetime, nameof(LockDocumentAsync), TimeSpan.FromMilliseconds(1), () =>
      {
        var document = myRunningDocuments.TryFindRunningDocument(documentId);
        if (document != null)
        {
          // An unknown id takes no lock and gives false, so the caller can tell that the document
          // is gone.
          myRunningDocuments.LockDocument(document, documentOwner);
          return true;
        }
        return false;
      });
    }

    public Task ReleaseDocumentIdAsync(RunningDocumentId documentId, String documentOwner)
    {
      return myLocks.ExecuteOrQueueWithReadLockWhenReadLockAvailable(myLifetime, nameof(ReleaseDocumentIdAsync), TimeSpan.FromMilliseconds(1), () =>
      {
        // The id is handed straight to UnlockDocument without first checking that the document is
        // still running.
        myRunningDocuments.UnlockDocument(documentId, documentOwner);
      });
    }

    public Task VisualStudioIsProcessingEvents(bool isProcessing)
    {
      if (isProcessing)
        myDocumentOperationsImpl.PauseSyncDocuments(myVisualStudioProcessingLifetimes.Next(), "VisualStudioIsProcessingEvents");
      else
        myVisualStudioProcessingLifetimes.TerminateCurrent();
      // All the work happens synchronously, and the returned task is already complete.
      return Task.CompletedTask;
    }
  }
}
