/*
 * Commits a copy of a project item through the Visual Studio frontend rather than keeping the
 * backend's own result. The base action creates the copied items in the model. At commit, the
 * non-linked copies it wrote to disk are deleted. The frontend is then asked to drag-and-drop the
 * source item onto the target folder, and the documents of the resulting files are saved. Two
 * SharePoint spdata variants replace that commit: one commits its single created file as an added
 * file, and the other commits nothing.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Storage;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  /// <summary>
  /// Adds document, storage and frontend services to the base copy action, and exposes them as
  /// protected properties so the two variants below can reuse them.
  /// </summary>
  internal class VsCopyAction : CopyAction
  {
    [NotNull] protected DocumentManager DocumentManager { get; }
    [NotNull] protected IVsProjectModelEditorInterop ProjectModelEditor { get; }
    [NotNull] protected IDocumentStorageHelpers DocumentOperations { get; }

    public VsCopyAction([NotNull] IProjectItem projectItem, [NotNull] IProjectFolder newParentItem,
      [NotNull] DocumentManager documentManager, [NotNull] IShellLocks locks,
      [NotNull] IVsProjectModelEditorInterop projectModelEditor, [NotNull] IDocumentStorageHelpers documentOperations)
      : base(projectItem, newParentItem, locks)
    {
      DocumentOperations = documentOperations;
      DocumentManager = documentManager;
      ProjectModelEditor = projectModelEditor;
    }

    protected override void DoCommit()
    {
      // Deleting first means the frontend copy starts with no file at the created locations.
      // Linked items are skipped, so the file a link points to is never deleted. Each delete's
      // exception is logged silently, so one failure does not stop the remaining deletes.
      CreatedItems.ForEach(item =>
      {
        Logger.CatchSilent(() =>
        {
          if (!item.IsLinked && item.Location.ExistsFile)
            item.Location.Delete();
        });
      });

      ProjectModelEditor.DragAndDrop(ProjectItem.ToFileOrFolderSearchDescriptor(),
        NewParentItem.ToProjectFolderSearchDescriptor(), 8u);
      // Only created project files that are still valid after the drag-and-drop are saved;
      // folders, and items the drag-and-drop left invalid, are skipped.
      CreatedItems.OfType<IProjectFile>().Where(file => file.IsValid()).ForEach(file =>
        DocumentOperations.SaveDocument(file.GetDocument()));
    }

    protected override void CopyDocument(IProjectFile oldProjectFile, IProjectFile newProjectFile)
    {
      // Copies text in memory: the whole range of the new file's document is replaced by the old
      // document's text, so any text already in the new document is discarded.
      var doc = DocumentManager.GetOrCreateDocument(newProjectFile);
      var oldDoc = DocumentManager.GetOrCreateDocument(oldProjectFile);
      doc.ReplaceText(doc.GetDocumentRange(), oldDoc.GetText());
    }
  }


  internal class VsCopySharePointProjectItemSpdataFromAction : VsCopyAction
  {
    public VsCopySharePointProjectItemSpdataFromAction([NotNull] IProjectFile projectFile,
      [NotNull] IProjectFolder newParentItem, [NotNull] DocumentManager documentManager, [NotNull] IShellLocks locks,
      [NotNull] IDocumentStorageHelpers documentOperations,
      [NotNull] IVsProjectModelEditorInterop projectModelEditorInterop)
      : base(projectFile, newParentItem, documentManager, locks, projectModelEditorInterop, documentOperations)
    {
    }

    protected override void DoCommit()
    {
      // Single throws unless exactly one project file was created, so this commit only suits a
      // one-file copy; the delete and drag-and-drop steps of the base commit do not run.
      var file = CreatedItems.OfType<IProjectFile>().Single();
      VsAddFileAction.CommitAddFile(ProjectModelEditor, file, DocumentOperations, null);
    }
  }


  internal class VsCopySharePointProjectItemSpdataToAction : VsCopyAction
  {
    public VsCopySharePointProjectItemSpdataToAction([NotNull] IProjectFile projectFile,
      [NotNull] IProjectFolder newParentItem, [NotNull] DocumentManager documentManager, [NotNull] IShellLocks locks,
      [NotNull] IDocumentStorageHelpers documentOperations,
      [NotNull] IVsProjectModelEditorInterop projectModelEditorInterop)
      : base(projectFile, newParentItem, documentManager, locks, projectModelEditorInterop, documentOperations)
    {
    }

    /// <summary>
    /// Commits nothing: the created items are not deleted, not dragged by the frontend and not
    /// saved.
    /// </summary>
    protected override void DoCommit()
    {
    }
  }
}
