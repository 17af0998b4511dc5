/*
 * Builds VsDocumentWhidbey documents either for project files or for bare file paths. Both public
 * overloads check their arguments for null and then call CreateDocumentCore. The overloads differ
 * only in the modification stamp and the writability callback they pass. A document created for a
 * project file looks up its project file through the mapping storage on every writability check. A
 * path-only document gets a callback that reports success without checking anything. The factory's
 * own fields, together with those from its base class, are passed into each new document.
 */
using JetBrains.Annotations;
using JetBrains.Application.Changes;
using JetBrains.Application.Components;
using JetBrains.Application.I18n;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.DocumentModel.Storage;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments
{
  [SolutionComponent(InstantiationEx.FileSystemThreadDynamicImmediate)]
  public class VsDocumentManagerDocumentFactoryWhidbey : StandaloneDocumentManagerDocumentFactory
  {
    private readonly DocumentToProjectFileMappingStorage myDocumentToProjectFileMappingStorage;
    private readonly IVsDocumentReadOnlyRegions myVsDocumentReadOnlyRegions;
    private readonly IDocumentStorageHelpers myDocumentStorageHelpers;
    private readonly IVsDocumentWhidbeyBackToFront myVsDocumentWhidbeyBackToFront;
    private readonly VSDOHBackCreator myVsdohBackCreator;
    private readonly IVSDOHBackToFront myVSDOHBackToFront;

    public VsDocumentManagerDocumentFactoryWhidbey(IShellLocks locks,
      IEnsureWritableHandler ensureWritableHandler,
      DocumentChangeManager documentChangeManager,
      DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage,
      SolutionDocumentTransactionManager solutionDocumentTransactionManager,
      IVsDocumentReadOnlyRegions vsDocumentReadOnlyRegions,
      IDocumentStorageHelpers documentStorageHelpers,
      IVsDocumentWhidbeyBackToFront vsDocumentWhidbeyBackToFront,
      VSDOHBackCreator vsdohBackCreator,
      IVSDOHBackToFront vsdohBackToFront,
      ILogger logger)
      : base(ensureWritableHandler, locks, documentChangeManager, solutionDocumentTransactionManager, documentToProjectFileMappingStorage,
        logger)
    {
      myDocumentToProjectFileMappingStorage = documentToProjectFileMappingStorage;
      myVsDocumentReadOnlyRegions = vsDocumentReadOnlyRegions;
      myDocumentStorageHelpers = documentStorageHelpers;
      myVsDocumentWhidbeyBackToFront = vsDocumentWhidbeyBackToFront;
      myVsdohBackCreator = vsdohBackCreator;
      myVSDOHBackToFront = vsdohBackToFront;
    }

    public override IDocument CreateDocument(IProjectFile projectFile, IDocumentOwner owner)
    {
      if (projectFile == null)
        throw new System.ArgumentNullException(nameof(projectFile));
      if (owner == null)
        throw new System.ArgumentNullException(nameof(owner));

      // The project file is looked up from the document each time this check runs, instead of
      // reusing the projectFile argument, so the mapping in effect at write time is used.
      ModificationCookie EnsureWritableForDocument(IDocument doc)
      {
        var innerProjectFile = myDocumentToProjectFileMappingStorage.TryGetProjectFile(doc);
        return EnsureWritableHandler(innerProjectFile);
      }

      return CreateDocumentCore(
               projectFile.Location,
               owner,
               projectFile.LastInMemoryModificationStamp,
               EnsureWritableForDocument
               );
    }

    public override IDocument CreateDocument(VirtualFileSystemPath location, IDocumentOwner owner)
    {
      if (location == null)
        throw new System.ArgumentNullException(nameof(location));
      if (owner == null)
        throw new System.ArgumentNullException(nameof(owner));

      return CreateDocumentCore(
        location,
        owner,
        default(ModificationStamp),
        _ => new ModificationCookie(EnsureWritableResult.SUCCESS)
        );
    }

    private VsDocumentWhidbey CreateDocumentCore(VirtualFileSystemPath location, IDocumentOwner owner,
      ModificationStamp lastModificationStamp, System.Func<IDocument, ModificationCookie> ensureWritableHandler)
    {
      myLogger.Trace($"<{"VsDocumentManagerDocumentFactoryWhidbey"}> {nameof(location)} from path {location}");

      // The operations handler is bound to this location and to the shell locks.
      var operationsHandler = new FileSystemDocumentOperationsHandler(location, myLocks, null);
      var whidbeyDoc =
        new VsDocumentWhidbey(
          operationsHandler,
          myDocumentTransactionManager,
          ensureWritableHandler,
          myLocks,
          myDocumentChangeManager,
          owner,
          myDocumentStorageHelpers,
          myVsDocumentWhidbeyBackToFront,
          myVsdohBackCreator,
          myVsDocumentReadOnlyRegions,
          myVSDOHBackToFront);
      // The stamp is set after construction, so the new document carries the stamp passed in by
      // the calling overload.
      whidbeyDoc.LastModificationStamp = lastModificationStamp;
      return whidbeyDoc;
    }

    /// <summary>
    /// The caller must dispose the returned cookie, and here that caller is the document's
    /// writability callback.
    /// </summary>
    [MustDisposeResource]
    private ModificationCookie EnsureWritableHandler(IProjectFile projectFile)
    {
      // Builds a collection that holds only this one project file and creates a cookie from it.
      return myEnsureWritableHandler.CreateCollection().AddFiles(projectFile).CreateCookie();
    }
  }
}
