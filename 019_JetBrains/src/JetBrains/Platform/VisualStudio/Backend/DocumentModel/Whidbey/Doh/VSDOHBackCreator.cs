/*
 * Creates the per-document operations handler and registers it under the document id, so
 * front-to-back calls can find it. CreateVsdoh builds the handler through the virtual
 * CreateVsDohImpl and then adds it to the registry for the given lifetime. A subclass can
 * therefore supply a different handler type while keeping the registration step.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Storage;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh
{
  [ShellComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class VSDOHBackCreator
  {
    /// <summary>
    /// This field is protected so that an override of CreateVsDohImpl can pass the same locks to
    /// the handler it builds.
    /// </summary>
    protected readonly IShellLocks myLocks;
    private readonly VSDOHBackRegistry myRegistry;
    private readonly VsUndoContextBackend myUndoContext;

    public VSDOHBackCreator(IShellLocks locks, VSDOHBackRegistry registry, VsUndoContextBackend undoContext)
    {
      myLocks = locks;
      myRegistry = registry;
      myUndoContext = undoContext;
    }

    public IVsDocumentOperationsHandlerWhidbey CreateVsdoh(in Lifetime lifetime, RunningDocumentId documentId, 
      VsDocumentWhidbey vsDocumentWhidbey, IDocumentStorageHelpers documentStorageHelpers,
      IVSDOHBackToFront vsdohBackToFront)
    {
      var vsdohBackWhidbey = CreateVsDohImpl(lifetime, documentId, vsDocumentWhidbey, documentStorageHelpers, vsdohBackToFront);

      // The registration is tied to the lifetime passed in, so lookups by this id are bound to
      // that lifetime.
      myRegistry.AddHandler(lifetime, documentId, vsdohBackWhidbey);

      return vsdohBackWhidbey;
    }

    /// <summary>
    /// The result is registered and returned without a check, so overrides must never return null.
    /// </summary>
    [NotNull]
    protected virtual IVsDocumentOperationsHandlerWhidbey CreateVsDohImpl(Lifetime lifetime, RunningDocumentId documentId,
      VsDocumentWhidbey vsDocumentWhidbey, IDocumentStorageHelpers documentStorageHelpers,
      IVSDOHBackToFront vsdohBackToFront)
    {
      // Every handler shares the creator's undo context and shell locks, and takes the
      // per-document arguments as they are given.
      return new VsDocumentOperationsHandlerWhidbey(lifetime, documentId, vsDocumentWhidbey, documentStorageHelpers,
        vsdohBackToFront, myUndoContext, myLocks);
    }
  }
}
