/*
 * Variant of VsDocumentOperationsWhidbey, active in the IVisualStudioAlterZone, that also runs a
 * "Save" alter action through BackendAlter whenever the frontend reports a successful save. All
 * other behaviour is inherited.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.changes;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments
{
  [ZoneMarker(typeof(IVisualStudioAlterZone))]
  [SolutionComponent(InstantiationEx.LegacyDefault)]
  public class VsDocumentOperationsAlter : VsDocumentOperationsWhidbey
  {
    /// <summary>
    /// Used only after a save the frontend has confirmed.
    /// </summary>
    [NotNull] private BackendAlter myAlter;

    public VsDocumentOperationsAlter(Lifetime lifetime,
      BackendAlter alter,
      ISolution solution,
      IShellLocks locks,
      ChangeManager changeManager,
      DocumentToProjectFileMappingStorage documentToProjectFileMappingStorage,
      IFileSystemTracker fileSystemTracker,
      IVsDocumentOperationsWhidbeyBackToFrontInterop vsDocumentOperationsWhidbeyBackToFrontInterop,
      BackendProjectModelLocator backendProjectModelLocator,
      RunningDocuments runningDocuments)
      : base(lifetime, solution, locks, changeManager, documentToProjectFileMappingStorage, fileSystemTracker,
        vsDocumentOperationsWhidbeyBackToFrontInterop, backendProjectModelLocator, runningDocuments)
    {
      myAlter = alter;
    }

    /// <summary>
    /// Keeps the base result, so callers still fall back to the local save paths when the frontend
    /// does not save.
    /// </summary>
    protected override bool TrySaveDocumentWhidbeyViaFront(VsDocumentWhidbey vsDocument)
    {
      var saved = base.TrySaveDocumentWhidbeyViaFront(vsDocument);
      if (saved)
      {
        // The alter action is keyed by the document's DocumentId and runs only when saved is true.
        myAlter.ExecuteAlterAction("Save", new AlterDocumentSaveActionRequest(vsDocument.DocumentId));
      }
      return saved;
    }
  }
}
