/*
 * A shell component that specializes VSDOHBackCreator so that every document operations handler it
 * creates is a VsDOHBackendAlter. It holds the alter service, the in-process alter scheduler and
 * the undo-context backend, and passes them, together with the base class's locks, into each new
 * handler. The undo-context backend is also given to the base constructor.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Storage;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.AlterRequests;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Alter
{
  [ShellComponent(Instantiation.ContainerAsyncPrimaryThread)]
  public class VSDOHBackCreatorAlter : VSDOHBackCreator
  {
    readonly BackendAlter myBackendAlter;
    readonly InprocessAlterScheduler myInprocessAlterScheduler;
    readonly VsUndoContextBackend myUndoContextBackend;

    public VSDOHBackCreatorAlter(
      IShellLocks locks,
      BackendAlter backendAlter,
      InprocessAlterScheduler inprocessAlterScheduler,
      VSDOHBackRegistry registry,
      VsUndoContextBackend undoContextBackend)
      : base(locks, registry, undoContextBackend)
    {
      myBackendAlter = backendAlter;
      myInprocessAlterScheduler = inprocessAlterScheduler;
      myUndoContextBackend = undoContextBackend;
    }

    /// <summary>
    /// Each call builds a new handler bound to one document id and lifetime. The alter services it
    /// receives are the single instances held by this creator.
    /// </summary>
    protected override IVsDocumentOperationsHandlerWhidbey CreateVsDohImpl(Lifetime lifetime, RunningDocumentId documentId,
      [NotNull] VsDocumentWhidbey vsDocumentWhidbey, IDocumentStorageHelpers documentStorageHelpers,
      Protocol.Frontend.DocumentModel.IVSDOHBackToFront vsdohBackToFront)
    {
      return new VsDOHBackendAlter(lifetime, documentId, vsDocumentWhidbey, documentStorageHelpers, vsdohBackToFront,
        myLocks, myBackendAlter, myInprocessAlterScheduler, myUndoContextBackend);
    }
  }
}
