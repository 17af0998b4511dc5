/*
 * Extends the default saved-state provider so that a handler registered for one file is also
 * called whenever the IDE saves an in-memory document belonging to that file. The call carries the
 * document's SHA-1 checksum. Each save subscription lasts as long as the lifetime passed in.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Common.Ide.Core.DocumentsMarkup;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel.Storage;
using JetBrains.Lifetimes;
using JetBrains.Metadata.Debug;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.dotCover.Workspace.Contract.DocumentsMarkup;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.SolutionCoverage;

[SolutionComponent]
internal class VisualStudioDocumentSavedStatesProvider(
  ILogger logger,
  IFileSystemTracker fileSystemTracker,
  IDocumentChecksumsCalculator documentChecksumsCalculator,
  IDocumentChecksumsCache documentChecksumsCache,
  IDocumentStorageHelpers documentStorageHelpers,
  DocumentManager documentManager)
  : DefaultDocumentSavedStatesProvider(logger, fileSystemTracker, documentChecksumsCalculator)
{
  public override void AdviceSavedStateChanges([NotNull] Lifetime lifetime, FileSystemPath filePath,
    [NotNull] Action<SavedStateChangedEventArgs> handler)
  {
    // The base registration is kept, so the handler can be called from both the base mechanism and
    // the save event below.
    base.AdviceSavedStateChanges(lifetime, filePath, handler);

    // Every registration sees every saved document, so each one filters by path itself.
    documentStorageHelpers.AfterDocumentSaved.Advise(lifetime, args =>
    {
      var path = documentManager.TryGetProjectFile(args.Document)?.Location;
      // Documents with no project file, or with a different location, are skipped.
      if (path == null || path != filePath)
        return;
          
      // The checksum comes from the saved document through the cache, not from rereading the file
      // on disk.
      var hash = documentChecksumsCache.GetOrCalculateChecksum(args.Document, HashAlgorithms.Sha1);
      var checksum = new DocumentChecksum(HashAlgorithms.Sha1, hash);
          
      if (logger.IsTraceEnabled())
        logger.Trace("Document has been saved: {0}", checksum);
          
      handler(new SavedStateChangedEventArgs(filePath, checksum));
    });
  }
}
